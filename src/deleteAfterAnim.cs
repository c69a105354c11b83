using UnityEngine;

public class deleteAfterAnim : MonoBehaviour
{
    public int parent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Destroys the object this many levels up the hierarchy; 0 destroys this object itself.
    /// </summary>
    public void selfDestroy()
    {
        GameObject obj = this.gameObject;
        for(int i = 0; i < parent; i++)
        {
            // Throws if parent is larger than the number of ancestors.
            obj = obj.transform.parent.gameObject;
        }
        Destroy(obj);
    }

    void Update()
    {
        
    }
}
