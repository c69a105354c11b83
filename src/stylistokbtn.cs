using UnityEngine;

/// <summary>
/// Both buttons load the Street scene.
/// </summary>
public class stylistokbtn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void loadgame()
    {
        Debug.Log("hi");
        Library.LoadScene("Street", true);
    }
    public void backtostylist()
    {
        Debug.Log("hi");
        Library.LoadScene("Street", true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
