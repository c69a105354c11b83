/*
 * Moves an item between the inventory and the current room. itemOutOfInv sets up the object taken
 * out of the inventory and calls soapScript's OnPointerDown. itemOutOfInvDropped places it in the
 * room, removes it from its bar and calls OnPointerUp. itemInInv adds it back to a bar and
 * destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class soapCommands : MonoBehaviour, itemCommands {
	void Start () {
		
	}
	public void itemOutOfInv(string itemid)
	{
		MainFunctions.decideLight (gameObject.GetComponent<itemInfo> ());
		gameObject.GetComponent<itemInfo>().id = itemid;
		Debug.Log (" i set id of this item to " + itemid);
		// data and pdata come from the inventory record for itemid, with pdata copied into a fresh
		// object.
		gameObject.GetComponent<itemInfo>().data = NodeIOClient.db["inv"][itemid]["data"];
		gameObject.GetComponent<itemInfo> ().pdata = new SimpleJSON.JSONObject();
		MainFunctions.copyNode (gameObject.GetComponent<itemInfo> ().pdata, NodeIOClient.db ["inv"] [itemid] ["pdata"]);

		if (gameObject.GetComponentInChildren<itemInfo> ().shouldSort) {
			ItemsSorter.instance.addItem (gameObject);
			ItemsSorter.instance.bringMax (gameObject, 0);
		}

		gameObject.GetComponent<itemInfo> ().InitItem ();
		// Solid colliders are turned off until the item is dropped; trigger colliders stay on.
		foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>()) {
			if (!col.isTrigger) {
				col.enabled = false;
			}
		}

		// soapScript's pointer handlers are called with a null event, so they receive no event
		// data.
		gameObject.GetComponent<soapScript>().OnPointerDown(null);
	}
	public void itemOutOfInvDropped(string itemid)
	{
		itemInfo itemThis = gameObject.GetComponent<itemInfo> ();

		// All colliders, triggers included, are re-enabled and any motion is stopped before the
		// item is placed.
		foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
			col.enabled = true;
		
		foreach (Rigidbody2D rb in gameObject.GetComponentsInChildren<Rigidbody2D>())
			rb.velocity = new Vector2 (0f, 0f);
		
		if (itemThis.generalType == "item" || itemThis.generalType == "room") {
			inventoryBar.main.removeMe (itemid, true);
		} else if (itemThis.generalType == "clothes") {
			clothesBar.main.removeMe (itemid, true);
		}


		gameObject.GetComponentInChildren<itemInfo>().id = itemid;
		gameObject.GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;

		if (gameObject.GetComponentInChildren<itemInfo> ().shouldSort) {
			ItemsSorter.instance.bringUp(gameObject);
		}

		Debug.Log (transform.parent);
		// An item marked destroyed is not added to the room.
		if (!gameObject.GetComponentInChildren<itemInfo>().destroyed) {
			houseSetUp.main.addItem ("current", itemid, gameObject);
		}

		gameObject.GetComponent<soapScript>().OnPointerUp(null);
	}
	public void itemHeldUp()
	{
	}
	public void itemPointerUp()
	{
	}
	public void itemInInv() {

		// The second argument to addMe is true when mainBar.barnum is 2 for items and 3 for
		// clothes.
		if (GetComponent<itemInfo> ().generalType == "item" || GetComponent<itemInfo> ().generalType == "room") {
			//add the item to the inventory bar
			inventoryBar.main.addMe (new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo> ().id, gameObject.GetComponent<itemInfo> ().itemName), mainBar.barnum == 2);
		} else if (GetComponent<itemInfo> ().generalType == "clothes") {
			Debug.Log (clothesBar.main);
			Debug.Log (gameObject.GetComponent<itemInfo> ().id);
			clothesBar.main.addMe (new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo> ().id, gameObject.GetComponent<itemInfo> ().itemName), mainBar.barnum == 3);
		}

		// The room entry is removed before the object is destroyed.
		houseSetUp.main.remItem ("current", gameObject.GetComponent<itemInfo> ().id);
		Destroy (gameObject);
	}
	void Update () {
	}
}
