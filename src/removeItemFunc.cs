/*
 * Disables parts of an item's behaviour according to which keys appear in a SimpleJSON node; only
 * the keys matter, not their values.
 */
using UnityEngine;

public class removeItemFunc : MonoBehaviour
{
    void Start()
    {
        
    }

    public void Init(SimpleJSON.JSONNode data)
    {
        print("initting");
        // Each key acts on its own, and unrecognised keys do nothing. GetComponentInChildren
        // searches this object first and then its children, and changes only the first match.
        // "col" disables trigger colliders only, while "cola" disables every 2D collider found.
        foreach(var itt in data)
        {
            if (itt.Key == "rb"){
                GetComponentInChildren<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            }else if (itt.Key == "pa"){
                GetComponentInChildren<playerActionOnClick>().enabled = false;
            }else if (itt.Key == "ea"){
                GetComponentInChildren<EatIt>().enabled = false;
            }else if (itt.Key == "col"){
                foreach(var c in gameObject.GetComponentsInChildren<Collider2D>()){
                    if(c.isTrigger){
                        c.enabled = false;
                    }
                }
            }else if (itt.Key == "cola"){
                foreach(var c in gameObject.GetComponentsInChildren<Collider2D>()){
                    c.enabled = false;
                }
            }else if (itt.Key == "op"){
                GetComponentInChildren<openPackage>().enabled = false;
            }
            else if (itt.Key == "pu")
            {
                GetComponentInChildren<pickUp>().enabled = false;
            }
            else if (itt.Key == "ls")
            {
                GetComponentInChildren<lightSwitch>().enabled = false;
            }

        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
