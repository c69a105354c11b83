/*
 * Handles placed items as they move between the inventory bars and the house. itemOutOfInv loads
 * the item's data and a fresh pdata from the inventory database into its itemInfo, registers it
 * with the sorter, initialises it and disables its non-trigger colliders. itemOutOfInvDropped
 * re-enables every collider, zeroes velocities, removes the item from the matching bar and adds it
 * to the current house room. itemInInv reverses this by returning the item to its bar, removing it
 * from the house and destroying the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class normalItemCmds : MonoBehaviour, itemCommands
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void itemOutOfInv(string itemid){
        MainFunctions.decideLight(GetComponent<itemInfo>());
        GetComponent<itemInfo>().id = itemid;
        Debug.Log(" i set id of this item to " + itemid);
        GetComponent<itemInfo>().data = (NodeIOClient.db["inv"][itemid.ToString()]["data"]);
        GetComponent<itemInfo>().pdata = new SimpleJSON.JSONObject();
        MainFunctions.copyNode(GetComponent<itemInfo>().pdata, (NodeIOClient.db["inv"][itemid.ToString()]["pdata"]));
        if(GetComponentInChildren<itemInfo>().shouldSort){
            ItemsSorter.instance.addItem(gameObject);
            ItemsSorter.instance.bringMax(gameObject, 0);
        }
        GetComponent<itemInfo>().InitItem();
        foreach(Collider2D c in GetComponentsInChildren<Collider2D>()){
            // Trigger colliders stay enabled, so their trigger callbacks still fire while the
            // solid colliders are off.
            if(!(c.isTrigger)){
                c.enabled = false;
            }
        }
    }

    public void itemOutOfInvDropped(string itemid){
        itemInfo info = GetComponent<itemInfo>();
        foreach(Collider2D c in GetComponentsInChildren<Collider2D>()){
            c.enabled = true;
        }
        foreach(Rigidbody2D r in GetComponentsInChildren<Rigidbody2D>()){
            r.velocity = new Vector2(0,0);
        }
        // A generalType other than item, room or clothes is removed from neither bar.
        if(info.generalType == "item" || info.generalType == "room"){
            inventoryBar.main.removeMe(itemid, true);
        }else if(info.generalType == "clothes"){
            clothesBar.main.removeMe(itemid, true);
        }
        GetComponentInChildren<itemInfo>().id = itemid;
        GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;
        if(GetComponentInChildren<itemInfo>().shouldSort){
            ItemsSorter.instance.bringUp(gameObject);
        }
        Debug.Log(transform.parent);
        // Items flagged destroyed still get their id and room set but are not added to the house
        // room.
        if(!GetComponentInChildren<itemInfo>().destroyed){
            houseSetUp.main.addItem("current",itemid, gameObject, false);
        }
        
        
    }

    public void itemHeldUp(){
    }

    public void itemInInv(){
        if(GetComponent<itemInfo>().generalType == "item" || GetComponent<itemInfo>().generalType == "room"){
            inventoryBar.main.addMe(new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo>().id,gameObject.GetComponent<itemInfo>().itemName), (mainBar.barnum == 2), true);
        }else if (GetComponent<itemInfo>().generalType == "clothes"){
            Debug.Log(clothesBar.main);
            Debug.Log(gameObject.GetComponent<itemInfo>().id);
            clothesBar.main.addMe(new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo>().id,gameObject.GetComponent<itemInfo>().itemName), (mainBar.barnum == 3), true);
        }
        // The house entry is removed for every generalType, including ones that neither bar
        // received.
        houseSetUp.main.remItem("current", (gameObject.GetComponent<itemInfo>().id),false);
        Object.Destroy(gameObject);
    }

    public void itemPointerUp(){
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
