using UnityEngine;

public class startAnim : MonoBehaviour
{
    public Transform parent;
    public string effect;
    public GameObject position;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    /// <summary>
    /// Spawns effects/effect, under parent if set, at the x/y of position while keeping the
    /// prefab's z.
    /// </summary>
    public void startAnimation()
    {
        GameObject tmp;
        if (parent != null)
        {
            tmp = Instantiate(Library.LoadAsset("effects/"+effect), parent);
        }
        else
        {
            tmp = Instantiate(Library.LoadAsset("effects/" + effect));
        }
        tmp.transform.position = new Vector3(position.transform.position.x, position.transform.position.y, tmp.transform.position.z);

    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
