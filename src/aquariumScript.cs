/*
 * Fish tank item that moves between inventory and a house room and records its fish in pdata under
 * fishes. Taking it out loads its inventory data and disables solid colliders. Dropping re-enables
 * them, removes it from the inventory or clothes bar and adds it to the house. Storing it sends
 * every fish back, empties the saved fish list and destroys the tank. processData and addFish
 * spawn fish as children of fishParent at random points inside colliderBounds.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class aquariumScript : MonoBehaviour, itemPData<JSONNode>, itemCommands {
	public Transform fishParent;
	public Collider2D colliderBounds;
	public JSONObject fishes;
	public void itemOutOfInv(string itemid){
        MainFunctions.decideLight(this.GetComponent<itemInfo>());
        this.GetComponent<itemInfo>().id = itemid;
        Debug.Log(" i set id of this item to "+itemid);
        this.GetComponent<itemInfo>().data = NodeIOClient.db["inv"][itemid.ToString()]["data"];

        this.GetComponent<itemInfo>().pdata = new JSONObject();
        MainFunctions.copyNode(this.GetComponent<itemInfo>().pdata, NodeIOClient.db["inv"][itemid.ToString()]["pdata"]);
        if (this.GetComponentInChildren<itemInfo>().shouldSort){
            ItemsSorter.instance.addItem(this.gameObject);
            ItemsSorter.instance.bringMax(this.gameObject, 0);
        }
        this.GetComponent<itemInfo>().InitItem();

        // Solid colliders are switched off while the tank is out of inventory but not yet dropped;
        // trigger colliders stay on.
        foreach(Collider2D col in this.GetComponentsInChildren<Collider2D>()){
            if(!col.isTrigger){
                col.enabled = false;
            }
        }
    }
    public void itemOutOfInvDropped(string itemid){
        itemInfo item = this.GetComponent<itemInfo>();

        foreach(Collider2D col in this.GetComponentsInChildren<Collider2D>()){
            col.enabled = true;
        }
        foreach(Rigidbody2D body in this.GetComponentsInChildren<Rigidbody2D>()){
            // Clears leftover velocity so the tank rests where it was dropped.
            body.velocity = new Vector2(0, 0);
        }

        // Only item, room and clothes types are removed from a bar; other types skip this step.
        if(item.generalType == "item" || item.generalType == "room"){
            inventoryBar.main.removeMe(itemid,true);
        }else if(item.generalType == "clothes"){
            clothesBar.main.removeMe(itemid,true);
        }

        this.GetComponentInChildren<itemInfo>().id = itemid;
        this.GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;

        if (this.GetComponentInChildren<itemInfo>().shouldSort){
            ItemsSorter.instance.bringUp(this.gameObject);
        }
        
        Debug.Log(this.transform.parent);

        // A tank marked destroyed is not added to the house.
        if(!this.GetComponentInChildren<itemInfo>().destroyed){
            houseSetUp.main.addItem("current", itemid, this.gameObject, false);
        }
    }
    public void itemHeldUp(){
        
    }
    public void itemInInv(){
        if (this.GetComponent<itemInfo>().generalType == "item" || this.GetComponent<itemInfo>().generalType == "room"){
            inventoryBar.main.addMe(new KeyValuePair<string, string>(this.gameObject.GetComponent<itemInfo>().id, this.gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 2, true);
        }else if(this.GetComponent<itemInfo>().generalType == "clothes"){
            Debug.Log(clothesBar.main);
            Debug.Log(this.gameObject.GetComponent<itemInfo>().id);
            clothesBar.main.addMe(new KeyValuePair<string, string>(this.gameObject.GetComponent<itemInfo>().id, this.gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 3, true);
        }

        // Every fish is sent to the inventory before the tank's saved fish list is reset and the
        // tank is destroyed.
        foreach(Transform fish in fishParent){
            fish.GetComponent<fishScript>().itemInInv();
        }
        NodeIOClient.db["inv"][this.GetComponent<itemInfo>().id]["pdata"]["fishes"] = new JSONObject();
        houseSetUp.main.remItem("current", this.gameObject.GetComponent<itemInfo>().id, false);
        Destroy(this.gameObject);
    }
    public void itemPointerUp(){
        
    }
    void Start () {
	}

    /// <summary>
    /// Loads the saved fish from the items of the house shown (the player's own, or a friend's).
    /// Keys look like "db_" plus an inventory id (the first three characters are stripped to find
    /// the id) or "obj_" plus the fish's own JSON.
    /// </summary>
    public void processData(JSONNode data){
        itemInfo item = this.GetComponent<itemInfo>();
        
        // Without a fishes node nothing spawns and the fishes field keeps its previous value.
        if(data["fishes"] != null){
            fishes = new JSONObject();
            MainFunctions.copyNode(fishes, data["fishes"]);
            // Iterates the copy so that fish whose inventory entry is gone or whose "r" is not
            // "aq_" plus this tank's id can be removed from data without disturbing the loop;
            // "obj_" fish have no inventory entry and are kept.
            foreach(KeyValuePair<string, JSONNode> fish in fishes){
                if(fish.Key.Split('_')[0] != "obj" && (houseSetUp.main.currentDB[fish.Key.Remove(0, 3)] == null || houseSetUp.main.currentDB[fish.Key.Remove(0, 3)]["r"] != "aq_"+item.id)){
                    data["fishes"].Remove(fish.Key);
                }else{
                    addFish(fish.Key, true);
                }
            }
        }
    }

    public Vector3 getRandomPos(){
        Vector3 possiblePos =  new Vector3(Random.Range(colliderBounds.bounds.min.x, colliderBounds.bounds.max.x), Random.Range(colliderBounds.bounds.min.y, colliderBounds.bounds.max.y), 0);
        // Picks a point in the collider's bounding box, then ClosestPoint moves a point that falls
        // outside the shape onto its edge, so fish in a non-rectangular tank stay inside.
        return colliderBounds.ClosestPoint(possiblePos);
    }

    /// <summary>
    /// Does nothing if pdata or its fishes list is missing; the fish object itself is left alone.
    /// </summary>
    public void removeFish(string id){
        itemInfo item = this.GetComponent<itemInfo>();
        if(item.pdata != null && item.pdata["fishes"] != null){
            item.pdata["fishes"].Remove(id);
        }
    }

    public void addFish(string id, bool spawn=false){
        itemInfo item = this.GetComponent<itemInfo>();
        // Creates pdata and its fishes object when absent, then marks the id with 1, so a repeated
        // id is stored once.
        if(item.pdata == null){
            item.pdata = new JSONObject();
        }
        if(item.pdata["fishes"] == null){
            item.pdata["fishes"] = new JSONObject();
        }
        item.pdata["fishes"][id] = 1;
        
        if(spawn){
            string itemName = "";
            // db ids take the name from the inventory entry; obj ids parse the JSON after the obj_
            // prefix, e.g. obj_{"n":"guppy"} gives guppy.
            if(id.Split('_')[0] == "db"){
                itemName = houseSetUp.main.currentDB[id.Remove(0,3)]["n"];
            }else if(id.Split('_')[0] == "obj"){
                itemName = (string)SimpleJSON.JSON.Parse(id.Remove(0,4))["n"];
            }
            GameObject fish = Instantiate(Library.LoadAsset("items/"+itemName, typeof(GameObject)) as GameObject, fishParent);
            fish.transform.position = this.getRandomPos();
            fishScript fishCode = fish.GetComponent<fishScript>();
            // Links the fish back to this tank before it starts swimming.
            fishCode.currentFishTank = this.gameObject;
            fishCode.Swim();            
            // Only inventory fish receive an id, data and pdata and run InitItem, as the tank
            // itself does in itemOutOfInv.
            if(id.Split('_')[0] == "db"){
                MainFunctions.decideLight(fish.GetComponent<itemInfo>());
                fish.GetComponent<itemInfo>().id = id.Remove(0,3);
                fish.GetComponent<itemInfo>().data = houseSetUp.main.currentDB[id.Remove(0,3)]["data"];

                fish.GetComponent<itemInfo>().pdata = new JSONObject();
                MainFunctions.copyNode(fish.GetComponent<itemInfo>().pdata, houseSetUp.main.currentDB[id.Remove(0,3)]["pdata"]);
                fish.GetComponent<itemInfo>().InitItem();
            }
        }
    }

    void Update () {
	}
}
