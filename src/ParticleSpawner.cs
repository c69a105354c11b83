/*
 * Spawns a copy of a prefab under a parent at a random point in a 2D collider's area, first after
 * a delay and then at a fixed interval, optionally copying this object's world scale.
 */
using DG.Tweening;
using UnityEngine;

public class ParticleSpawner : MonoBehaviour
{
    public bool followSize = true;
    public Collider2D colliderBounds;
    public float time;
    public float delay;
    public GameObject theEffect;
    public Transform spawnParent;
    // Start is called before the first frame update
    void Start()
    {
        // The method is looked up by its name string, so renaming spawn stops the spawning.
        InvokeRepeating("spawn", delay, time);
    }


    public void spawn(){
        GameObject obj = Instantiate(theEffect, spawnParent);
        if(followSize){
            obj.transform.localScale = transform.lossyScale;
        }
        obj.transform.position = getRandomPos();
    }

    public Vector3 getRandomPos(){
        // The point is picked in the collider's axis-aligned bounding box, so for a non-box shape
        // it can fall outside the collider itself.
        Vector3 pos = new Vector3(Random.Range(colliderBounds.bounds.min.x, colliderBounds.bounds.max.x), Random.Range(colliderBounds.bounds.min.y, colliderBounds.bounds.max.y), 0);
        // A point outside the collider is moved to the nearest spot on its edge; z stays 0.
        return colliderBounds.ClosestPoint(pos);
    }
    // Update is called once per frame
    void Update()
    {

        
    }
}
