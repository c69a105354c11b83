using UnityEngine;

public class destroyGameobject : MonoBehaviour
{
    public GameObject obj;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Meant as a target for UI or animation events.
    /// </summary>
    public void destroyIt()
    {
        Destroy(obj);
    }

    void Update()
    {
        
    }
}
