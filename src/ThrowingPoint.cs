/*
 * Spawns effect prefabs at this point's x and y, while each new instance keeps its own z.
 */
using UnityEngine;

public class ThrowingPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void spawnSplash()
    {
        GameObject splash = Instantiate(Library.LoadAsset("effects/splash",typeof(GameObject))) as GameObject;
        // z is read back from the new instance, so the effect keeps the depth its prefab was
        // authored with.
        splash.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, splash.transform.position.z);
    }

    public void spawnEffect()
    {
        // Same placement as spawnSplash, with a different effect asset.
        GameObject splash = Instantiate(Library.LoadAsset("effects/watereffect", typeof(GameObject))) as GameObject;
        splash.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, splash.transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
