/*
 * Builds and tracks a room's contents from a JSON database. currentDB maps item ids to records
 * with prefab name n, position x and y, optional scale s and sx, rotation rot and the flags set,
 * rem and buy. Rooms lists each room's item ids, and roomItems maps ids to spawned objects.
 * loadRoom destroys the previous room's objects and spawns the listed ones, while addItem and
 * remItem keep Rooms and roomItems in step. The light methods store the dark state, so a room
 * loaded later is darkened again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;

public class ShopSetUp : MonoBehaviour , indoorHouse {

	public GameObject itemsParent;
	public GameObject wallpaperParent;
	public GameObject tileParent;
	public GameObject playersParent;

	public wallsScript wallscrpt;

	/// <summary>
	/// Maps a room id to the ids of items placed there; each id must have a record in currentDB
	/// before loadRoom visits it.
	/// </summary>
	public Dictionary<string, List<string>> Rooms = new Dictionary<string, List<string>> ();
	public Dictionary<string, float> RoomSizes = new Dictionary<string, float>();
	public Dictionary<string, GameObject> roomItems = new Dictionary<string, GameObject>();
	/// <summary>
	/// The string -1 means no wallpaper or tile is chosen, and loadRoom then shows the default
	/// display prefab.
	/// </summary>
	public string wallpaper = "-1";
	public string tile = "-1";

	public JSONNode currentDB;
	public JSONNode itemsList;

	public bool lightswitched = false;

	public string currentRoom = "1";

	public static ShopSetUp main;
	void Awake() {
		main = this;
	}

	void Start () {
	}
	public bool IsDark()
	{
		return lightswitched;
	}
	public void setSize(float a){
		wallpaperParent.GetComponentInChildren<tileAndWallpaperSize>().setLength(a);
		tileParent.GetComponentInChildren<tileAndWallpaperSize>().setLength(a);
		wallscrpt.SetUp (a);
	}

	public void loadRoom(string r){
		currentRoom = r;

		// An unknown room gets an empty list, so loading it just clears the view and shows the
		// default wallpaper and tile.
		if (!Rooms.ContainsKey (r))
			Rooms.Add (r, new List<string> ());

		// Objects of the previous room are destroyed, skipping entries that are null or already
		// destroyed.
		foreach (KeyValuePair<string, GameObject> _item in roomItems) {
			if(_item.Value != null)
				Destroy (_item.Value);
		}
		roomItems.Clear ();
		wallpaper = "-1";
		tile = "-1";
		Debug.Log (Rooms [r]);
		foreach (string qq in Rooms [r]) {
			// The prefab is loaded only to read its itemInfo type, which decides whether the entry
			// is a surface or a placed object.
			string type = Library.LoadAsset<GameObject> ("items/"+(string)currentDB [qq + ""]["n"]).GetComponent<itemInfo> ().type;
			Debug.Log ((string)currentDB [qq + ""]["n"] + " type is " + type);

			Debug.Log (currentDB[qq+""]);

			// A tile or wallpaper with set true becomes the room's surface instead of being
			// spawned, and if several qualify the last one in the list wins. One with set false is
			// spawned like any other item.
			if (type == "tile" && (bool)currentDB[qq+""]["set"]) {
				tile = qq;
			} else if (type == "wallpaper" && (bool)currentDB[qq+""]["set"]) {
				wallpaper = qq;
			}else{
				GameObject io = Instantiate (Library.LoadAsset("items/"+(string)currentDB [qq + ""]["n"], typeof(GameObject)), itemsParent.transform) as GameObject;

				io.transform.position = new Vector3 ((float)currentDB [qq + ""] ["x"], (float)currentDB [qq + ""] ["y"], io.transform.position.z);

				itemInfo infi = io.GetComponent<itemInfo> ();


				if (currentDB [qq + ""]["s"] != null) {					
					// s scales all axes, then sx replaces only x: s 2 with sx -2 gives a scale of
					// (-2, 2, 2).
					io.transform.localScale = new Vector3 ((float)currentDB [qq + ""] ["s"], (float)currentDB [qq + ""] ["s"], (float)currentDB [qq + ""] ["s"]);
				}
				if (currentDB [qq + ""]["sx"] != null) {
					io.transform.localScale = new Vector3 ((float)currentDB [qq + ""] ["sx"], io.transform.localScale.y, io.transform.localScale.z);
				}

				if(currentDB[qq+""]["rem"] != null)
				{
					Debug.Log ("gonna init");
					io.AddComponent<removeItemFunc> ().Init (currentDB [qq + ""] ["rem"]);
				}

				if (currentDB [qq + ""]["buy"] != null) {
					infi.interactable = true;
					itemBuy ib = io.AddComponent<itemBuy> ();
						
					ib.itemToBuy = (string)currentDB [qq + ""] ["buy"];
					// A buy entry requires the named item to exist in itemsList with a price p and
					// currency c.
					ib.price = (int)itemsList [ib.itemToBuy] ["p"];
					ib.shop = ServerManager.currentShop;
					ib.currency = (string)itemsList [ib.itemToBuy] ["c"];
				}

				io.transform.rotation = Quaternion.Euler (io.transform.rotation.eulerAngles.x, io.transform.rotation.eulerAngles.y,(float)currentDB [qq + ""] ["rot"]);

				infi.room = r;
				infi.id = qq;
				infi.sortingId = (int)currentDB [qq + ""] ["sortingId"];
				infi.data  = currentDB [qq + ""] ["data"];

				infi.pdata = new JSONObject();
				MainFunctions.copyNode (infi.pdata, currentDB [qq + ""] ["pdata"]);
				
				infi.InitItem ();

				roomItems [qq] = io;
			}
		}

		foreach (Transform t in wallpaperParent.transform) {
			Destroy (t.gameObject);
		}

		string name = "wallpaper01Display";

		// Without a chosen wallpaper the default display is spawned, and its itemInfo id is set to
		// -1.
		if (wallpaper != "-1") {
			name = (string)(currentDB [wallpaper + ""]["n"]) + "Display";
		}

		Debug.Log ("wallpaper spawning is " + name);

		GameObject newwp = Instantiate (Library.LoadAsset("items/"+name, typeof(GameObject)), wallpaperParent.transform) as GameObject;
		newwp.GetComponent<itemInfo>().id = wallpaper;
		newwp.transform.localPosition = new Vector3 ();

		foreach (Transform t in tileParent.transform) {
			Destroy (t.gameObject);
		}

		string tname = "tile01Display";
		if (tile != "-1") {
			tname = (string)currentDB [tile + ""]["n"] + "Display";
		}
		Debug.Log ("tile spawning is " + tname);

		GameObject newwpT = Instantiate (Library.LoadAsset("items/"+tname, typeof(GameObject)), tileParent.transform) as GameObject;
		newwpT.transform.localPosition = new Vector3 ();
		newwpT.GetComponent<itemInfo>().id = tile;


		ItemsSorter.instance.Init ();

		// Rooms without a stored size use 40.
		if (RoomSizes.ContainsKey (r)) {
			setSize (RoomSizes [r]);
		} else {
			setSize (40);
		}
			
		foreach (Transform t in playersParent.transform)
		{
			PetSetUp pet = t.GetComponent<PetSetUp> ();
			if (pet != null) {
				pet.DecideLight ();
			}
		}

		// A dark state carried over from the previous room is applied to the newly spawned
		// objects.
		if (lightswitched) {
			switchOffLight ();
		}
	}
	public void switchLight()
	{
		// lightswitched true means dark, so in that case the toggle turns the light on.
		if(lightswitched)
			switchOnLight ();
		else
			switchOffLight ();
	}
	public void switchOffLight()
	{
		// The flag is set first, so IsDark and later loadRoom calls see the dark state.
		lightswitched = true;
		ItemsSorter.instance.turnOffTheLight();
		MainFunctions.LightOff(wallpaperParent);
		MainFunctions.LightOff(tileParent);

		foreach (Transform t in playersParent.transform)
		{
			PetSetUp pet = t.GetComponent<PetSetUp> ();
			if (pet != null) {
				pet.TurnOffLight ();
			}
		}
	}
	public void switchOnLight()
	{
		lightswitched  = false;
		ItemsSorter.instance.turnOnTheLight ();
		MainFunctions.LightOn(wallpaperParent);
		MainFunctions.LightOn(tileParent);
		foreach (Transform t in playersParent.transform)
		{
			PetSetUp pet = t.GetComponent<PetSetUp> ();
			if (pet != null) {
				pet.TurnOnLight ();
			}
		}
	}
	public void updateWallpaper(string walpid)
	{
		wallpaper = walpid;

		foreach (Transform t in wallpaperParent.transform) {
			Destroy (t.gameObject);
		}

		// The replacement display is named from the record's n plus Display, so walpid must have a
		// record in currentDB.
		GameObject newwp = Instantiate (Library.LoadAsset("items/"+(string)(currentDB [wallpaper+""]["n"]) + "Display", typeof(GameObject)), wallpaperParent.transform) as GameObject;
		newwp.GetComponent<itemInfo>().id = wallpaper;
	}
	public void updateTile(string tileid)
	{
		tile = tileid;

		foreach (Transform t in tileParent.transform) {
			Destroy (t.gameObject);
		}

		GameObject newwp = Instantiate (Library.LoadAsset("items/"+(string)(currentDB [tile+""]["n"]) + "Display", typeof(GameObject)), tileParent.transform) as GameObject;
		newwp.GetComponent<itemInfo>().id = tile;

	}
	public void setTileWallpaperZ(float z)
	{

	}

	public void remItem(string room , string id, bool destroy = false){
		Debug.Log ("removing " + room+ " and id " + id);

		// current resolves to the loaded room, and -1 means the item is in no room, so nothing
		// changes. Any other room id must already be a key in Rooms, or the lookup throws.
		if (room == "current")
			room = currentRoom;
		else if (room == "-1")
			return;

		Rooms [room].Remove (id);
		// Without destroy, the roomItems entry and its object are left in place.
		if (destroy) {
			if (roomItems.ContainsKey(id)) {
				Destroy (roomItems [id]);
				roomItems.Remove (id);
			}
		}
	}
	public void remItem(string id, bool destroy = false)
	{
		// The room is read from the object's itemInfo, so id must be in roomItems with a live
		// object; the entry is removed from roomItems even when destroy is false.
		Rooms [roomItems [id].GetComponent<itemInfo> ().room].Remove (id);

		if (destroy) {
			if (roomItems.ContainsKey(id)) {
				Destroy (roomItems [id]);
			}
		}
		roomItems.Remove (id);
	}
	/// <summary>
	/// Stores obj under id even when it is null. With spawn, a separate object is built at the
	/// position, scale and rotation stored in currentDB, and roomItems keeps it in place of obj.
	/// </summary>
	public void addItem(string room , string id, GameObject obj = null, bool spawn = false){
		Debug.Log ("adding " + room+ " and id " + id);

		if(room == "current")
			room = currentRoom;

		JSONNode dB = currentDB [id + ""];

		roomItems [id] = obj;

		if (!Rooms.ContainsKey (room))
			Rooms.Add (room, new List<string> ());

		// The list does not check for an existing entry, so adding the same id twice lists it
		// twice.
		Rooms [room].Add(id);
		if (spawn) {
			GameObject io = Instantiate (Library.LoadAsset("items/"+(string)dB ["n"], typeof(GameObject)), itemsParent.transform) as GameObject;

			io.transform.position = new Vector3 ((float)dB ["x"], (float)dB["y"], io.transform.position.z);

			if (dB ["s"] != null) {
				io.transform.localScale = new Vector3 ((float)dB ["s"], (float)dB ["s"], (float)dB ["s"]);
			}
			if (dB ["sx"] != null) {
				io.transform.localScale = new Vector3 ((float)dB ["sx"], io.transform.localScale.y, io.transform.localScale.z);
			}
			io.transform.rotation = Quaternion.Euler (io.transform.rotation.eulerAngles.x,io.transform.rotation.eulerAngles.y, (float)dB ["rot"]);
			io.GetComponent<itemInfo> ().id = id;
			io.GetComponent<itemInfo> ().room = room;
			roomItems [id] = io;
		}
	}	

    // Update is called once per frame
    void Update()
    {
        
    }

}
