/*
 * Item behaviour for a light object in the house. processData switches the house light when saved
 * data marks the light on. itemOutOfInv builds the object from its inventory database entry and
 * turns off its solid colliders. itemOutOfInvDropped turns colliders back on and registers the
 * item in the current room. itemInInv turns a lit light off, returns the item to its bar and
 * destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using SimpleJSON;
public class lightPDATA : MonoBehaviour,itemPData<JSONNode>,itemCommands {


	// Use this for initialization
	void Start () {
	}
	
	public void processData(JSONNode data)
    {

        Debug.Log("testing shit ");
        Debug.Log(data["on"]);
        // Only an "on" value triggers switchLight; an off value does nothing here.
        if((bool)data["on"])
        {
            mainMenuMain.main.house.GetComponent<indoorHouse>().switchLight();
        }
    }

    public void itemHeldUp()
    {

    }

    public void itemOutOfInv(string itemid)
    {
        MainFunctions.decideLight(GetComponent<itemInfo>());
        GetComponent<itemInfo>().id = itemid;
        Debug.Log(" i set id of this item to "+ itemid);
        GetComponent<itemInfo>().data = NodeIOClient.db["inv"][itemid.ToString()]["data"];
        // pdata starts as a new JSONObject that copyNode fills from the inventory entry, while
        // data is taken straight from the entry's node.
        GetComponent<itemInfo>().pdata = new JSONObject();
        MainFunctions.copyNode(GetComponent<itemInfo>().pdata, NodeIOClient.db["inv"][itemid.ToString()]["pdata"]);
        if (GetComponentInChildren<itemInfo>().shouldSort)
        {
            ItemsSorter.instance.addItem(gameObject);
            ItemsSorter.instance.bringMax(gameObject, 0);

        }
        GetComponent<itemInfo>().InitItem();
        // Only non-trigger colliders are disabled while the item is out of the inventory; trigger
        // colliders stay active.
        foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
        {
            if (!c.isTrigger)
            {
                c.enabled = false;
            }
        }


    }

    public void itemOutOfInvDropped(string itemid)
    {
        itemInfo statusInfo = GetComponent<itemInfo>();
        // Dropping re-enables every collider, including those disabled in itemOutOfInv, and zeroes
        // velocities so the item settles where it was placed.
        foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
        {
            c.enabled = true;
        }

        foreach (Rigidbody2D c in GetComponentsInChildren<Rigidbody2D>())
        {

            c.velocity = new Vector2(0.0f, 0.0f);
        }
        // generalType picks the bar: "item" and "room" go to inventoryBar, "clothes" to
        // clothesBar, and other types to neither.
        if (statusInfo.generalType == "item" || statusInfo.generalType == "room")
        {
            inventoryBar.main.removeMe(itemid, true);

        }
        else if (statusInfo.generalType == "clothes")
        {
            clothesBar.main.removeMe(itemid, true);
        }


        GetComponentInChildren<itemInfo>().id = itemid;
        GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;
        if (GetComponentInChildren<itemInfo>().shouldSort)
        {
            ItemsSorter.instance.bringUp(gameObject);

        }
		Debug.Log(transform.parent);
		// Destroyed items are not added to the current room.
		if (!GetComponentInChildren<itemInfo> ().destroyed) {
			
			houseSetUp.main.addItem("current",itemid,gameObject);
		}
    }

    public void itemInInv()
    {
        itemInfo itemNow = GetComponent<itemInfo>();

        // A lit light switches the house light and writes on=false into the inventory database
        // entry, so it returns to the bar marked off.
        if (itemNow.pdata!=null && (bool)itemNow.pdata["on"])
        {
            
            houseSetUp.main.switchLight();
            NodeIOClient.db["inv"][itemNow.id]["pdata"]["on"]=false;
        }
        if (GetComponent<itemInfo>().generalType == "item" || GetComponent<itemInfo>().generalType == "room")
        {
            // The second argument is true when bar 2, the inventory bar, is the active bar number.
            inventoryBar.main.addMe(new KeyValuePair<string, string>(gameObject.GetComponent<itemInfo>().id, gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 2);
        }
        else if(GetComponent<itemInfo>().generalType == "clothes")
        {
            Debug.Log(clothesBar.main);
            Debug.Log(gameObject.GetComponent<itemInfo>().id);
            // Clothes are added to clothesBar, with the flag true only when bar 3 is active.
            clothesBar.main.addMe(new KeyValuePair<string, string>(gameObject.GetComponent<itemInfo>().id, gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 3);
        }
        houseSetUp.main.remItem("current", gameObject.GetComponent<itemInfo>().id);
        // The object is destroyed only after it has been returned to its bar and removed from the
        // room.
        GameObject.Destroy(gameObject);
    }

    public void itemPointerUp()
    {

    }

    
   // Update is called once per frame
    void Update () {
		
	}
}
