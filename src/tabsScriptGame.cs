using UnityEngine;

/// <summary>
/// Keeps one selected tab button (tabsButtonGame or tabButtonGame); only scales buttons and opens
/// no panel.
/// </summary>
public class tabsScriptGame : MonoBehaviour
{
    private GameObject old;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void open(GameObject btn)
    {
        // Null only before the first open.
        if (old != null)
        {
            old.SendMessage("unselected");
        }
        old = btn;
        old.SendMessage("selected");
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
