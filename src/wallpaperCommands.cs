/*
 * Handles a wallpaper item as it moves between the inventory and the room. When taken out, it
 * loads its data from the cached inventory and disables its solid colliders. When dropped, it
 * replaces the house's wallpaper and sends any old wallpaper of the same specificType back to the
 * inventory bar, then destroys itself because the wallpaper lives on as room state. When put back,
 * it returns to its bar and leaves the current room.
 */
using System.Collections.Generic;
using UnityEngine;

public class wallpaperCommands : MonoBehaviour, itemCommands
{

    // Start is called before the first frame update
    void Start()
    {

    }

    public void itemOutOfInv(string itemid)
    {
       
        MainFunctions.decideLight(GetComponent<itemInfo>());
        GetComponent<itemInfo>().id = itemid;
        Debug.Log(" i set id of this item to " + itemid);
        GetComponent<itemInfo>().data = NodeIOClient.db["inv"][itemid.ToString()]["data"];
        GetComponent<itemInfo>().pdata = new SimpleJSON.JSONObject();
        // pdata starts as a new empty object and is then filled by copyNode from the stored pdata.
        MainFunctions.copyNode(GetComponent<itemInfo>().pdata, NodeIOClient.db["inv"][itemid.ToString()]["pdata"]);
        if (GetComponentInChildren<itemInfo>().shouldSort)
        {
            ItemsSorter.instance.addItem(this.gameObject);
            ItemsSorter.instance.bringMax(this.gameObject, 0);
        }
        GetComponent<itemInfo>().InitItem();


        // Only non-trigger colliders are turned off, so triggers keep firing while the item is out
        // of inventory.
        foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
        {
            if (!c.isTrigger)
            {
                c.enabled = false;
            }
        }
    }

    public void itemOutOfInvDropped(string itemid) //wallpaper
    {
        // A value of "-1" skips this check; otherwise the current wallpaper's prefab is loaded by
        // its inventory name, and a dropped item of a different specificType is destroyed and
        // returns before any bar or house state changes.
        if (houseSetUp.main.wallpaper != "-1")
        {
            if (Library.LoadAsset<GameObject>("items/" + (string)NodeIOClient.db["inv"][houseSetUp.main.wallpaper.ToString()]["n"]).GetComponent<itemInfo>().specificType != gameObject.GetComponent<itemInfo>().specificType)
            {
                Destroy(this.gameObject);
                return;
            }
        }
        itemInfo info = GetComponent<itemInfo>();

        foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
        {
            c.enabled = true;
        }

        foreach (Rigidbody2D r in GetComponentsInChildren<Rigidbody2D>())
        {
            r.velocity = new Vector2(0, 0);
        }

        // Items and rooms leave the inventory bar and clothes leave the clothes bar; any other
        // generalType is removed from neither.
        if (info.generalType == "item" || info.generalType == "room")
        {
            inventoryBar.main.removeMe(itemid, true);
        }
        else if (info.generalType == "clothes")
        {
            clothesBar.main.removeMe(itemid, true);
        }

        GetComponentInChildren<itemInfo>().id = itemid;
        GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;
        if (GetComponentInChildren<itemInfo>().shouldSort) { ItemsSorter.instance.bringUp(this.gameObject); }

        Debug.Log(transform.parent);
        if (!GetComponentInChildren<itemInfo>().destroyed)
        {
            houseSetUp.main.addItem("current", itemid, gameObject);
        }
        //remove  
        if (houseSetUp.main.wallpaper != "-1")
        {

            // The old wallpaper's id is read here, before updateWallpaper gets the new id, so it
            // can be removed from the item's room and added back to the inventory bar, which is
            // shown when barnum is 2.
            houseSetUp.main.remItem(gameObject.GetComponent<itemInfo>().room, houseSetUp.main.wallpaper, false);
            inventoryBar.main.addMe(new KeyValuePair<string, string>(houseSetUp.main.wallpaper, (string)NodeIOClient.db["inv"][houseSetUp.main.wallpaper.ToString()]["n"]), mainBar.barnum == 2, true);

            

        }

        
        // Wallpaper is kept as room state (added to the room above), and this scene object is then
        // destroyed.
        houseSetUp.main.updateWallpaper(GetComponent<itemInfo>().id);
        GetComponent<itemInfo>().destroyed = true;

        Destroy(this.gameObject);
    }

    public void itemHeldUp()
    {
       
    }

    public void itemInInv()
    {
        // The bar flag is true only when that bar is the selected one: barnum 2 for the inventory
        // bar, 3 for clothes.
        if (GetComponent<itemInfo>().generalType == "item" || GetComponent<itemInfo>().generalType == "room")
        {
            inventoryBar.main.addMe(new KeyValuePair<string, string>(gameObject.GetComponent<itemInfo>().id, gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 2, true);
        }
        else if (GetComponent<itemInfo>().generalType == "clothes")
        {
            Debug.Log(clothesBar.main);
            Debug.Log(gameObject.GetComponent<itemInfo>().id);
            clothesBar.main.addMe(new KeyValuePair<string, string>(gameObject.GetComponent<itemInfo>().id, gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 3, true);
        }
        houseSetUp.main.remItem("current", gameObject.GetComponent<itemInfo>().id);

        Destroy(this.gameObject);
    }

    public void itemPointerUp()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }


}
