/*
 * Moves an item between the inventory bars and the house through the itemCommands callbacks.
 * itemOutOfInv loads the item's data from NodeIOClient.db["inv"] and turns off its solid
 * colliders. itemOutOfInvDropped turns them back on and registers the item under "current". When
 * houseSetUp.main.tile is not "-1", it also sends the item stored under that id back to the
 * inventory bar. itemInInv returns the item to its bar instead, and both paths destroy this
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
public class tileCommands : MonoBehaviour, itemCommands 
{
    private void Start()
    {
    }

   public void itemOutOfInv(string itemid)
    {
        MainFunctions.decideLight(this.GetComponent<itemInfo>());
        this.GetComponent<itemInfo>().id = itemid;
        Debug.Log(" i set id of this item to "+itemid);
        this.GetComponent<itemInfo>().data = NodeIOClient.db["inv"][itemid]["data"];
        this.GetComponent<itemInfo>().pdata = new JSONObject();
        MainFunctions.copyNode(this.GetComponent<itemInfo>().pdata, NodeIOClient.db["inv"][itemid]["pdata"]);
        if (this.GetComponentInChildren<itemInfo>().shouldSort) {
            ItemsSorter.instance.addItem(this.gameObject);
            ItemsSorter.instance.bringMax(this.gameObject, 0);
        }
        this.GetComponent<itemInfo>().InitItem();
        // Only non-trigger colliders are turned off; triggers stay active, and itemOutOfInvDropped
        // re-enables all of them.
        foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
        {
            if (c.isTrigger == false)
            {
                c.enabled = false;
            }
        }
    }

    public void itemHeldUp()
    {
    }

    public void itemOutOfInvDropped(string itemid)
    {
        // The drop is refused when the current tile's prefab has a different specificType; the
        // object is destroyed before any bar, collider or house state changes. A tile of "-1"
        // skips the check.
        if (houseSetUp.main.tile != "-1" && Library.LoadAsset<GameObject>("items/"+(string)NodeIOClient.db["inv"][houseSetUp.main.tile]["n"]).GetComponent<itemInfo>().specificType != this.gameObject.GetComponent<itemInfo>().specificType) {
            GameObject.Destroy(this.gameObject);
            return;
        }
        itemInfo info = this.GetComponent<itemInfo>();
        // Velocities are zeroed so the dropped item does not keep the motion it had while held.
        foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) {
            c.enabled = true;
        }
        foreach (Rigidbody2D r in GetComponentsInChildren<Rigidbody2D>())
        {
            r.velocity = new Vector2(0, 0);
        }
        // The item leaves the bar that matches its generalType; any other type is removed from
        // neither bar.
        if (info.generalType == "item" || info.generalType == "room")
        {
            inventoryBar.main.removeMe(itemid);
        }
        else if (info.generalType ==  "clothes") {
            clothesBar.main.removeMe(itemid);
        }
        this.GetComponentInChildren<itemInfo>().id = itemid;
        this.GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;
        if (this.GetComponentInChildren<itemInfo>().shouldSort)
        {
            ItemsSorter.instance.bringUp(this.gameObject);
        }
        Debug.Log(this.transform.parent);
        // destroyed is set near the end of this method, so an item that was already dropped is not
        // added to "current" a second time.
        if (!this.GetComponentInChildren<itemInfo>().destroyed)
        {
            houseSetUp.main.addItem("current", itemid, this.gameObject);
        }
        // The old tile is removed from the room this item was just given and is re-added to the
        // inventory bar under its id and stored "n" name.
        if (houseSetUp.main.tile != "-1") {
            houseSetUp.main.remItem(this.gameObject.GetComponent<itemInfo>().room, houseSetUp.main.tile);
            inventoryBar.main.addMe(new KeyValuePair<string, string>(houseSetUp.main.tile, (string)NodeIOClient.db["inv"][houseSetUp.main.tile]["n"]),mainBar.barnum==2);

        }
        houseSetUp.main.updateTile(this.GetComponent<itemInfo>().id);

        // Destroy takes effect at the end of the frame, so this flag marks the item as gone for
        // any code that runs before then.
        this.GetComponent<itemInfo>().destroyed = true;

        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// "item" and "room" return to the inventory bar and "clothes" to the clothes bar. Other types
    /// are just removed from "current" and destroyed.
    /// </summary>
    public void itemInInv()
    {
        if (this.GetComponent<itemInfo>().generalType == "item" || this.GetComponent<itemInfo>().generalType == "room")
        {
            // The bool passed to addMe is true only when mainBar.barnum equals that bar's number,
            // which is 2 here and 3 for clothes.
            inventoryBar.main.addMe(new KeyValuePair<string, string>(this.gameObject.GetComponent<itemInfo>().id, this.gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 2);
        }
        else if (this.GetComponent<itemInfo>().generalType == "clothes") {
            Debug.Log(clothesBar.main);
            Debug.Log(this.gameObject.GetComponent<itemInfo>().id);
            clothesBar.main.addMe(new KeyValuePair<string, string>(this.gameObject.GetComponent<itemInfo>().id, this.gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 3);
        }
        houseSetUp.main.remItem("current", this.gameObject.GetComponent<itemInfo>().id);
        GameObject.Destroy(this.gameObject);
    }

    public void itemPointerUp()
    {
    }
    private void Update()
    {
    }
}
