/*
 * Builds a house room from the item database in currentDB, which must be set before any room or
 * item call. Rooms lists item ids per room, including tile and wallpaper ids. roomItems holds the
 * objects spawned for the room on screen, keyed by item id. loadRoom destroys the old objects and
 * spawns every listed id. Ids whose prefab type is tile or wallpaper only pick the floor and wall
 * display prefabs. Light state lives in lightswitched and is pushed to ItemsSorter, the wallpaper
 * and tile parents, and each pet under playersParent. The static main holds the most recently
 * awakened instance.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class houseSetUp :MonoBehaviour, indoorHouse {
    public GameObject itemsParent,playersParent,wallpaperParent, tileParent;

    public wallsScript wallscrpt;

    /// <summary>
    /// Maps a room id to its item ids. Duplicates are not filtered.
    /// </summary>
    public Dictionary<string, List<string>> Rooms = new Dictionary<string, List<string>>();

    /// <summary>
    /// Maps a room id to its JSON settings; loadRoom reads its "s" field as the room size.
    /// </summary>
    public Dictionary<string, JSONNode> RoomsData = new Dictionary<string, JSONNode>();

    public Dictionary<string, GameObject> roomItems = new Dictionary<string, GameObject>();

    /// <summary>
    /// "-1" means no wallpaper or tile is chosen, and loadRoom then spawns the default display
    /// prefab.
    /// </summary>
    public string wallpaper = "-1", tile = "-1", currentRoom = "1";

    /// <summary>
    /// True means the light is off; IsDark returns this value.
    /// </summary>
    public bool lightswitched;

    public static houseSetUp main;

    void Awake()
    {
        main = this;
    }


    public SimpleJSON.JSONNode currentDB;

    void Start() {

    }

    public bool IsDark() {
        return lightswitched;
    }

    public void setSize(float a) {
        wallpaperParent.GetComponentInChildren<tileAndWallpaperSize>().setLength(a);
        tileParent.GetComponentInChildren<tileAndWallpaperSize>().setLength(a);
        wallscrpt.SetUp(a);
    }

    /// <summary>
    /// Toggles the light: when it is dark this turns the light on, otherwise off.
    /// </summary>
    public void switchLight() {
        if (lightswitched) {
            switchOnLight();
        }
        else {
            switchOffLight();
        }
    }

    public void switchOffLight() {
        lightswitched = true;
        ItemsSorter.instance.turnOffTheLight();
        MainFunctions.LightOff(wallpaperParent);
        MainFunctions.LightOff(tileParent);
        // Only direct children of playersParent that carry PetSetUp are updated.
        foreach (Transform child in playersParent.transform) {
            PetSetUp pet = child.GetComponent<PetSetUp>();
            if (pet != null) {
                pet.TurnOffLight();
            }
        }
    }

    public void switchOnLight() {
        lightswitched = false;
        ItemsSorter.instance.turnOnTheLight();
        MainFunctions.LightOn(wallpaperParent);
        MainFunctions.LightOn(tileParent);
        foreach (Transform child in playersParent.transform) {
            PetSetUp pet = child.GetComponent<PetSetUp>();
            if (pet != null) {
                pet.TurnOnLight();
            }
        }
    }

    public void loadRoom(string r) {
        currentRoom = r;
        // An unknown room starts empty so the spawn loop below has a list to walk.
        if (!Rooms.ContainsKey(r)) {
            Rooms.Add(r, new List<string>());
        }

        foreach (KeyValuePair<string, GameObject> entry in roomItems) {
            // Entries added by addItem without an object are null and are skipped.
            if (entry.Value != null)
                Destroy(entry.Value);
        }
        roomItems.Clear();

        wallpaper = "-1";
        lightswitched = false;
        tile = "-1";
        foreach (string a in Rooms[r]) {
            // Each database entry's "n" is a prefab name under items/. The prefab is loaded only
            // to read its itemInfo.type, which decides between tile, wallpaper and a spawned item.
            string type = Library.LoadAsset<GameObject>("items/" + (string) currentDB["" + a]["n"]).GetComponent<itemInfo>().type;
            if (type == "tile") {
                tile = a;
            }
            else if (type == "wallpaper") {
                wallpaper = a;
            }
            else {
                GameObject newitem = (Instantiate(Library.LoadAsset("items/" + (string) currentDB["" + a]["n"], typeof(GameObject)), itemsParent.transform) as GameObject);
                newitem.transform.position = new Vector3((float) currentDB["" + a]["x"], (float) currentDB["" + a]["y"], newitem.transform.position.z);
                // "s" sets a uniform scale, then "sx" replaces only x. For example, s = 2 and sx =
                // -2 gives (-2, 2, 2).
                if (currentDB["" + a]["s"] != null)
                    newitem.transform.localScale = new Vector3((float) currentDB["" + a]["s"], (float) currentDB["" + a]["s"], (float) currentDB["" + a]["s"]);
                if (currentDB["" + a]["sx"] != null)
                    newitem.transform.localScale = new Vector3((float) currentDB["" + a]["sx"], newitem.transform.localScale.y, newitem.transform.localScale.z);

                // Only the z angle comes from "rot"; the prefab's x and y angles are kept.
                newitem.transform.rotation = Quaternion.Euler(newitem.transform.rotation.eulerAngles.x, newitem.transform.rotation.eulerAngles.y, (float) currentDB["" + a]["rot"]);

                newitem.GetComponent<itemInfo>().room = currentRoom;
                newitem.GetComponent<itemInfo>().id = a;
                newitem.GetComponent<itemInfo>().sortingId = (int)currentDB["" + a]["sortingId"];
                newitem.GetComponent<itemInfo>().data = currentDB["" + a]["data"];
                // pdata is a new JSONObject filled through MainFunctions.copyNode, while data is
                // assigned the database node itself.
                newitem.GetComponent<itemInfo>().pdata = new JSONObject();
                MainFunctions.copyNode(newitem.GetComponent<itemInfo>().pdata, currentDB["" + a]["pdata"]);

                newitem.GetComponent<itemInfo>().InitItem();

                roomItems[a] = newitem;
            }
        }
        foreach (Transform child in wallpaperParent.transform) {
            Destroy(child.gameObject);
        }
        // Display prefabs are the item name plus "Display". For example, an entry with "n" =
        // "wallpaper05" spawns items/wallpaper05Display, and "wallpaper01Display" is the default
        // when no wallpaper is chosen.
        string walpaperToSummon = "wallpaper01Display";
        if (wallpaper != "-1") {
            walpaperToSummon = currentDB["" + wallpaper]["n"] + "Display";
        }
        Debug.Log("wallpaper spawning is " + walpaperToSummon);
        GameObject wallpaperThing = (Instantiate(Library.LoadAsset("items/" + walpaperToSummon, typeof(GameObject)), wallpaperParent.transform) as GameObject);
        wallpaperThing.GetComponent<itemInfo>().id = wallpaper;
        wallpaperThing.transform.localPosition = Vector3.zero;

        foreach (Transform child in tileParent.transform) {
            Destroy(child.gameObject);
        }

        string tileToSummon = "tile01Display";
        if (tile != "-1") {
            tileToSummon = currentDB["" + tile]["n"] + "Display";
        }

        Debug.Log("tile spawning is " + tileToSummon);
        GameObject tileThing = (Instantiate(Library.LoadAsset("items/" + tileToSummon, typeof(GameObject)), tileParent.transform) as GameObject);
        tileThing.GetComponent<itemInfo>().id = tile;
        tileThing.transform.localPosition = Vector3.zero;

        ItemsSorter.instance.Init();
        if (RoomsData.ContainsKey(r)) {
            // The size comes from RoomsData's "s" field, or 40 for a room without data. It is
            // applied after ItemsSorter.Init.
            setSize((float) RoomsData[r]["s"]);
        }
        else {
            setSize(40);
        }

        foreach (Transform child in playersParent.transform) {
            PetSetUp pet = child.GetComponent<PetSetUp>();
            if (pet != null) {
                pet.DecideLight();
            }
        }
        if (lightswitched) {
            switchOffLight();
        }
    }

    /// <summary>
    /// Replaces the wallpaper display and records the id, but does not change Rooms.
    /// </summary>
    public void updateWallpaper(string walpid) {
        wallpaper = walpid;
        foreach (Transform child in wallpaperParent.transform) {
            Destroy(child.gameObject);
        }
        GameObject wallpaperThing = (Instantiate(Library.LoadAsset("items/" + currentDB["" + wallpaper]["n"] + "Display", typeof(GameObject)), wallpaperParent.transform) as GameObject);
        wallpaperThing.GetComponent<itemInfo>().id = wallpaper;
    }

    public void updateTile(string tileid) {
        tile = tileid;
        foreach (Transform child in tileParent.transform) {
            Destroy(child.gameObject);
        }
        GameObject tileThing = (Instantiate(Library.LoadAsset("items/" + currentDB["" + tile]["n"] + "Display", typeof(GameObject)), tileParent.transform) as GameObject);
        tileThing.GetComponent<itemInfo>().id = tile;
    }

    public void setTileWallpaperZ(float z) {
    }


    /// <summary>
    /// "current" means the loaded room and "-1" does nothing. Any other room must already be in
    /// Rooms or the lookup throws.
    /// </summary>
    public void remItem(string room, string id, bool destroy = false) {
        Debug.Log("removing " + room + " and id " + id);
        if (room == "current") {
            room = currentRoom;
        }
        else if (room == "-1") {
            return;
        }
        // Removing an id that is not listed is ignored. Without destroy, the roomItems entry and
        // its object stay.
        Rooms[room].Remove(id);
        if (destroy == true) {
            if (roomItems.ContainsKey(id)) {
                Destroy(roomItems[id]);
                roomItems.Remove(id);
            }
        }
    }


    /// <summary>
    /// Finds the room through the spawned object's itemInfo, so id must be in roomItems with a
    /// non-null object.
    /// </summary>
    public void remItem(string id, bool destroy = false) {
        Rooms[roomItems[id].GetComponent<itemInfo>().room].Remove(id);
        if (destroy == true) {
            if (roomItems.ContainsKey(id)) {
                Destroy(roomItems[id]);
            }
        }
        // The roomItems entry is dropped whether or not the object was destroyed.
        roomItems.Remove(id);
    }

    /// <summary>
    /// Registers the id under the room and, only when spawn is true, creates the object from
    /// currentDB. The spawned object is stored in roomItems in place of obj.
    /// </summary>
    public void addItem(string room, string id, GameObject obj = null, bool spawn = false) {
        Debug.Log("adding " + room + " and id " + id);
        if (room == "current") {
            room = currentRoom;
        }
        JSONNode node = currentDB["" + id];
        // Overwrites any earlier entry, even with null when no object is given.
        roomItems[id] = obj;
        if (!Rooms.ContainsKey(room)) {
            Rooms.Add(room, new List<string>());
        }
        // There is no duplicate check, so adding an id twice lists it twice and loadRoom spawns it
        // twice.
        Rooms[room].Add(id);
        if (spawn == true) {
            GameObject newitem = (Instantiate(Library.LoadAsset("items/" + node["n"], typeof(GameObject)), itemsParent.transform) as GameObject);

            newitem.transform.position = new Vector3((float) node["x"], (float) node["y"], newitem.transform.position.z);
            if (node["s"] != null)
                newitem.transform.localScale = new Vector3((float) node["s"], (float) node["s"], (float) node["s"]);
            if (node["sx"] != null)
                newitem.transform.localScale = new Vector3((float) node["sx"], newitem.transform.localScale.y, newitem.transform.localScale.z);

            newitem.transform.rotation = Quaternion.Euler(newitem.transform.rotation.eulerAngles.x, newitem.transform.rotation.eulerAngles.y, (float) node["rot"]);
            // This spawn sets only id and room on itemInfo. sortingId, data, pdata and InitItem
            // are set only in loadRoom.
            newitem.GetComponent<itemInfo>().id = id;
            newitem.GetComponent<itemInfo>().room = room;
            roomItems[id] = newitem;
        }

    }

    // Update is called once per frame
    void Update() {

    }
}
