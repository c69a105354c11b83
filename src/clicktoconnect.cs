using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds references but does nothing; clicked is empty.
/// </summary>
public class clicktoconnect : MonoBehaviour
{
    public ServerManager lel;
    public Text txt; 
    // Use this for initialization
    void Start()
    {
    }
    public void clicked()
    {
    }
    // Update is called once per frame
    void Update()
    {

    }
}
