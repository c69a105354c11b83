using UnityEngine;
using UnityEngine.UI;

public class DevToggleScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// The toggle being on selects the local server and off selects the main one; the choice
    /// applies to every ServerManager user because the field is static.
    /// </summary>
    public void checkToggle()
    {
        if (GetComponent<Toggle>().isOn)
            ServerManager.server = ServerManager.localServer;
        else
            ServerManager.server = ServerManager.mainServer;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
