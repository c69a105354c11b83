/*
 * Makes an inventory item plantable and runs its move between the inventory bars, the hand and the
 * room. The can flag is true after a drop or pointer release and false while the item is held, and
 * canPlant reports it. itemOutOfInv loads the item's data from NodeIOClient.db["inv"] and turns
 * off its solid colliders. itemOutOfInvDropped turns all colliders back on, removes the item from
 * its bar and registers it in the current room. itemInInv puts it back in a bar and destroys the
 * object. planted spawns the effect prefab at the seed's spot and hides the seed.
 */
using UnityEngine;
using SimpleJSON;

public class SeedScript : MonoBehaviour, gardenSeed, itemCommands {

  /// <summary>
  /// can is set by itemPointerUp and itemOutOfInvDropped and cleared by itemHeldUp.
  /// </summary>
  public bool can;
  public string effect;

  void Start () {
  }

  public bool canPlant(){
    return can;
  }

  public string getEffect(){
    return effect;
  }

  //-----seedInterface----------

  public void itemOutOfInv(string itemid)
  {
    MainFunctions.decideLight(GetComponent<itemInfo>());
    GetComponent<itemInfo>().id = itemid;
    Debug.Log(" i set id of this item to " + itemid);
    // data is assigned the inventory node itself, while pdata is a new JSONObject filled from the
    // entry's pdata by MainFunctions.copyNode.
    GetComponent<itemInfo>().data = NodeIOClient.db["inv"][""+itemid]["data"];
    GetComponent<itemInfo>().pdata = new JSONObject();
    MainFunctions.copyNode(GetComponent<itemInfo>().pdata, NodeIOClient.db["inv"][""+itemid]["pdata"]);
    if (GetComponentInChildren<itemInfo>().shouldSort == true)
    {
      ItemsSorter.instance.addItem(this.gameObject);
      ItemsSorter.instance.bringMax(this.gameObject, 0);
    }
    GetComponent<itemInfo>().InitItem();
    // Only non-trigger colliders are disabled, so trigger colliders keep working.
    // itemOutOfInvDropped re-enables every collider.
    foreach (Collider2D i in GetComponentsInChildren<Collider2D>())
    {
      if (i.isTrigger == false)
      {
        i.enabled = false;
      }
    }
  }

  public void itemOutOfInvDropped(string itemid)
  {
    can = true;
    itemInfo info = GetComponent<itemInfo>();
    foreach (Collider2D i in GetComponentsInChildren<Collider2D>())
    {
      i.enabled = true;
    }
    // Zeroing velocity makes every dropped body start at rest.
    foreach (Rigidbody2D i in GetComponentsInChildren<Rigidbody2D>())
    {
      i.velocity = new Vector2(0, 0);
    }
    // generalType picks the bar: "item" or "room" go to inventoryBar, "clothes" to clothesBar, and
    // any other type is removed from neither.
    if (info.generalType == "item" || info.generalType == "room")
    {
      inventoryBar.main.removeMe(itemid, true);
    }
    else if (info.generalType == "clothes")
    {
      clothesBar.main.removeMe(itemid, true);
    }
    info.id = itemid;
    info.room = houseSetUp.main.currentRoom;
    if (info.shouldSort == true)
    {
      ItemsSorter.instance.bringUp(this.gameObject);
    }
    Debug.Log(transform.parent);
    // Items flagged destroyed are not added to the room.
    if (info.destroyed != true)
    {
      houseSetUp.main.addItem("current", itemid, this.gameObject, false);
    }
  }

  public void itemInInv()
  {
    if (GetComponent<itemInfo>().generalType == "item" || GetComponent<itemInfo>().generalType == "room")
    {
      // The second argument is true only when mainBar.barnum is 2 here, and 3 in the clothes case.
      inventoryBar.main.addMe(new System.Collections.Generic.KeyValuePair<string, string>(this.gameObject.GetComponent<itemInfo>().id, this.gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 2, true);
    }
    else if (GetComponent<itemInfo>().generalType == "clothes")
    {
      Debug.Log(clothesBar.main);
      Debug.Log(this.gameObject.GetComponent<itemInfo>().id);
      clothesBar.main.addMe(new System.Collections.Generic.KeyValuePair<string, string>(this.gameObject.GetComponent<itemInfo>().id, this.gameObject.GetComponent<itemInfo>().itemName), mainBar.barnum == 3, true);
    }
    // The room record is removed before the object is destroyed, while the id can still be read.
    houseSetUp.main.remItem("current", this.gameObject.GetComponent<itemInfo>().id, false);
    Destroy(this.gameObject);
  }

  public void itemPointerUp()
  {
    can = true;
  }

  public void itemHeldUp()
  {
    can = false;
  }

  public void planted(){
    // With an empty effect nothing happens and the seed stays visible. Otherwise the effect prefab
    // keeps its own z and takes the seed's x and y.
    if (effect != "")
    {
      var myPref = Library.LoadAsset("effects/" + effect, typeof(GameObject));
      GameObject obj = (GameObject) Instantiate(myPref);
      obj.transform.position = new Vector3(this.transform.position.x,this.transform.position.y,obj.transform.position.z);
      this.gameObject.SetActive(false);
    }
  }

  //-------end of seed Interface

  void Update () {
	}
}
