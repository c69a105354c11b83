using UnityEngine;

/// <summary>
/// Keeps one selected tabButton and opens its panel on the barScript of its parent.
/// </summary>
public class tabsScript : MonoBehaviour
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
            old.GetComponent<tabButton>().unselected();
        }
        old = btn;
        old.GetComponent<tabButton>().selected();
        this.transform.parent.GetComponent<barScript>().open(old.GetComponent<tabButton>().tabname);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
