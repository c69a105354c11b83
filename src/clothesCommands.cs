/*
 * Handles the inventory hooks of a placed item whose generalType is item, room or clothes.
 * itemOutOfInv fills itemInfo from the record for its id in the db inv node, turns off solid
 * colliders and starts a clothesScript hold. itemOutOfInvDropped turns collision back on, stops
 * motion, removes the entry from the matching bar, registers the item with the room and ends the
 * hold. itemInInv does the reverse: it puts the entry back in a bar, unregisters it from the room
 * and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothesCommands : MonoBehaviour, itemCommands {
	void Start () {
		
	}
    public void itemOutOfInv(string itemid)
    {
        MainFunctions.decideLight(GetComponent<itemInfo>());

        GetComponent<itemInfo>().id = itemid;
        Debug.Log(" i set id of this item to "+ itemid);
        // data is assigned the db node directly, while pdata starts as a new JSONObject that
        // copyNode fills from the record's pdata.
        GetComponent<itemInfo>().data = NodeIOClient.db["inv"][itemid.ToString()]["data"];
        GetComponent<itemInfo>().pdata = new SimpleJSON.JSONObject();
        MainFunctions.copyNode(GetComponent<itemInfo>().pdata,NodeIOClient.db["inv"][itemid.ToString()]["pdata"]);
        if (GetComponentInChildren<itemInfo>().shouldSort)
        {
            ItemsSorter.instance.addItem(gameObject);
            ItemsSorter.instance.bringMax(gameObject, 0);
        }
        GetComponent<itemInfo>().InitItem();
        // Only solid colliders are switched off while the item is held; triggers stay on, so
        // trigger callbacks such as clothesScript's hitbox check keep firing.
        foreach (Collider2D col in GetComponentsInChildren<Collider2D>())
        {
            if (!(col.isTrigger)) {
            col.enabled = false;
            }
        }
		GetComponent<clothesScript>().OnPointerDown(null);
    }
    public void itemOutOfInvDropped(string itemid)
    {
        itemInfo info = GetComponent<itemInfo>();
        foreach (Collider2D col in GetComponentsInChildren<Collider2D>())
        {
            col.enabled = true;
        }
        foreach (Rigidbody2D rigi in GetComponentsInChildren<Rigidbody2D>())
        {
            rigi.velocity = new Vector2(0, 0);
        }
        // generalType decides which bar loses the entry: item and room go to inventoryBar, clothes
        // to clothesBar, and any other type to neither.
        if (info.generalType == "item" || info.generalType == "room")
        {
            inventoryBar.main.removeMe(itemid);
        }
        else if (info.generalType == "clothes")
        {
            clothesBar.main.removeMe(itemid);
        }
        GetComponentInChildren<itemInfo>().id = itemid;
        GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;
        if (GetComponentInChildren<itemInfo>().shouldSort)
        {
            ItemsSorter.instance.bringUp(gameObject);
        }
		Debug.Log(transform.parent);
        // Items whose itemInfo is flagged destroyed are not registered with the room.
        if (!GetComponentInChildren<itemInfo>().destroyed)
        {

        houseSetUp.main.addItem("current", itemid, gameObject, false);
        }
        GetComponent<clothesScript>().OnPointerUp(null);
    }
    public void itemHeldUp()
    {

    }
    public void itemInInv()
    {
        if (GetComponent<itemInfo>().generalType == "item" || GetComponent<itemInfo>().generalType == "room")
        {
            // The refresh flag is true only when the bar for this type is the one shown: barnum 2
            // for items and rooms, 3 for clothes. For clothesBar the counts are still rebuilt
            // either way.
            inventoryBar.main.addMe(new KeyValuePair<string, string>(this.gameObject.GetComponent<itemInfo>().id, this.gameObject.GetComponent<itemInfo>().itemName)
                ,mainBar.barnum==2);
        }
        else if (GetComponent<itemInfo>().generalType == "clothes")
        {
            Debug.Log(clothesBar.main);

            Debug.Log(this.gameObject.GetComponent<itemInfo>().id);
            clothesBar.main.addMe(new KeyValuePair<string, string>(this.gameObject.GetComponent<itemInfo>().id, this.gameObject.GetComponent<itemInfo>().itemName)
                , mainBar.barnum==3);
        }
        // The item is unregistered from the current room before its object is destroyed.
        houseSetUp.main.remItem("current", this.gameObject.GetComponent<itemInfo>().id, false);
        Destroy(this.gameObject);
    }
    public void itemPointerUp()
    {

    }
	void Update () {
		
	}
}
