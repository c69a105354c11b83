using UnityEngine;

/// <summary>
/// Holds the player and house objects for the menu scene; other scripts reach them through the
/// static main.
/// </summary>
public class mainMenuMain : MonoBehaviour
{
    public GameObject player;
    public GameObject house;
    public static mainMenuMain main;

    void Awake()
    {
        // Set in Awake so other scripts' Start can already use mainMenuMain.main.
        main = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("nigga hi");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
