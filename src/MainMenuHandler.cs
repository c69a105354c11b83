/*
 * Drives the home scene. Awake registers this instance as the static main and as ServerManager's
 * current object. Start then builds the currencies, outfit, room data and inventory split from the
 * cached NodeIOClient.db, in that order. Server session messages arrive through handleMessage and
 * are dispatched by a string key to popups, currency bars, the roulette and inventory updates.
 * saveInventory works the other way: it diffs placed items, worn clothes and both inventory bars
 * against db["inv"], writes the changes into db, sends them as one "iu" message and rebuilds the
 * saved clothes. An item's "r" field decides where it lives: "0" means inventory, "c_<slot>" means
 * worn, "aq_<id>" means inside another item, and anything else is a room key.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using DG.Tweening;
using SimpleJSON;
public class MainMenuHandler : MonoBehaviour, msgHandler<Message>
{
    public LevelFunctions level;
    public CurrencyFunctions coins;
    public CurrencyFunctions treats;
    public GameObject Player;
    public inventoryBar inventory;
    public clothesBar clothesInv;
    public houseSetUp house;
    /// <summary>
    /// Assigned in Awake, so the most recently awoken handler is the one other code reaches.
    /// </summary>
    public static MainMenuHandler main;
    private void Awake()
    {
        main = this;
        // Points ServerManager at this scene's object and marks the player as being at home.
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing = gameObject;
        ServerManager.currentPlace = "home";
    }
    // Start is called before the first frame update
    void Start()
    {
        setupCurrencies();
        setupOutfit();
        setupRooms();
        setupInvRooms(true);
        setupStuff();
    }

    public void setupStuff ()
    {
        // Time left until the next UTC midnight, truncated to whole seconds; at 22:30:15 UTC this
        // is 1:29:45, or 5385 seconds. Invoke fires giveSpin once and does not repeat.
        var ends = DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow;
        Invoke("giveSpin", (int)ends.TotalSeconds);
        // The roulette opens only if spins remain, no Roulette instance exists and the static
        // opened flag is unset. The flag is set before instantiating, so later calls do not reopen
        // it.
        if((int)NodeIOClient.db["spins"] > 0 && Roulette.main == null && !Roulette.opened)
        {
            Roulette.opened = true;
            Instantiate(Library.LoadAsset("popups/roulette"), GameObject.Find("/Canvas").transform).GetComponent<Roulette>().Open();
        }
    }

    public void giveSpin()
    {
        // Raises only the locally cached spin count; nothing is sent to the server here.
        NodeIOClient.db["spins"] = (int)NodeIOClient.db["spins"] + 1;
    }

    public void handleJoinedRoom(NodeRoom room)
    {
    }
    public void handleLeftRoom(NodeRoom room)
    {
    }

    public void handleRoomMessage(NodeRoom room, Message msg)
    {
        // Only messages for ServerManager.root.cHouse are read. "pj" goes to addPlayer, and "pm"
        // is matched but does nothing.
        if(room.id == ServerManager.root.cHouse.id)
        {
            string type = msg.GetString();
            switch (type)
            {
                case "pj":
                    addPlayer(msg);
                break;
                case "pm":
                break;
            }
        }

    }

    private void addPlayer(Message msg)
    {
    }
    private void movePlayer(Message msg)
    {
    }

    public void setupCurrencies ()
    {
        coins.Set((int)NodeIOClient.db["coins"],true);
        treats.Set((int)NodeIOClient.db["treats"],true);
        level.Set((int)NodeIOClient.db["xp"],true);
    }
    public void setupOutfit ()
    {
        
        // Iterating a copy lets the loop overwrite entries of db["outfit"] without changing the
        // node being enumerated.
        var tempOutfit = new JSONObject();
        MainFunctions.copyNode(tempOutfit,NodeIOClient.db["outfit"]);
        foreach (var item in tempOutfit)
        {
            // Plain values go straight into NodeIOClient.clothes. A "db_<id>" value is reset to
            // "none" when that inventory item is missing or its "r" without "c_" is not this slot.
            // For example, hat = "db_42" survives only if inv["42"]["r"] is "c_hat".
            if (((string)item.Value).Split('_')[0] != "db")
            {
                NodeIOClient.clothes[item.Key] = item.Value;
            }
            else
            {
                if (NodeIOClient.db["inv"][((string)item.Value).Split('_')[1]] == null
            || ((string)NodeIOClient.db["inv"][((string)item.Value).Split('_')[1]]["r"]).Replace("c_", "") != item.Key)
                {
                    NodeIOClient.db["outfit"][item.Key] = "none";
                }
            }

        }

        // The pet is dressed from the corrected db outfit, not from the copy.
        Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.db["outfit"]);

    }
    

    public void setupRooms ()
    {
        // Clearing first drops rooms that are no longer present in db.
        house.RoomsData.Clear();
        foreach (var item in NodeIOClient.db["room"])
        {
            house.RoomsData[item.Key] = item.Value;
        }
    }


    /// <summary>
    /// Rebuilds house.Rooms and both inventory bars from scratch by sorting each inventory record
    /// according to its "r" field. Items that land in none of the lists, such as inventory items
    /// whose generalType is not item, room or clothes, are not shown anywhere.
    /// </summary>
    public void setupInvRooms (bool refresh = true)
    {
        house.currentDB = NodeIOClient.db["inv"];
        house.Rooms.Clear();
        inventory.Inventory.Clear();
        clothesInv.Inventory.Clear();
        foreach (var item in NodeIOClient.db["inv"])
        {
            string id = item.Key;
            JSONNode obj = NodeIOClient.db["inv"][item.Key];
            // The prefab is loaded only to read its generalType and type, which decide which bar
            // or slot the item belongs in.
            itemInfo sampleItem = Library.LoadAsset<GameObject>("items/" + (string)obj["n"]).GetComponent<itemInfo>();
            if ((string)obj["r"] == "0")
            {
                if (sampleItem.generalType == "item" || sampleItem.generalType == "room")
                {
                    inventory.Inventory.Add(id, (string)obj["n"]);
                }
                else if (sampleItem.generalType == "clothes")
                {
                    clothesInv.Inventory.Add(id, (string)obj["n"]);
                }
            }
            else if (((string)obj["r"]).IndexOf("aq_") == 0)
            {
                // For "aq_<parentId>", Remove(0,3) strips the prefix to get the parent id. For r
                // "aq_17" and id "42", the check is inv["17"]["pdata"]["fishes"]["db_42"]. When
                // any step of that chain is null the item goes back to inventory; otherwise it is
                // placed in no list.
                Debug.Log((string)NodeIOClient.db["inv"][((string)obj["r"]).Remove(0, 3)]["data"]["fishes"]["db_" + id]);
                Debug.Log(((string)obj["r"]).Remove(0, 3));
                Debug.Log("db_" + id);
                if (NodeIOClient.db["inv"][((string)obj["r"]).Remove(0, 3)] == null
                    || NodeIOClient.db["inv"][((string)obj["r"]).Remove(0, 3)]["pdata"] == null
                    || NodeIOClient.db["inv"][((string)obj["r"]).Remove(0, 3)]["pdata"]["fishes"] == null
                     || NodeIOClient.db["inv"][((string)obj["r"]).Remove(0, 3)]["pdata"]["fishes"]["db_" + id] == null)
                {
                     if (sampleItem.generalType == "item" || sampleItem.generalType == "room")
                     {
                         inventory.Inventory.Add(id, (string)obj["n"]);
                     }
                     else if (sampleItem.generalType == "clothes")
                     {
                         clothesInv.Inventory.Add(id, (string)obj["n"]);
                     }

                }
            }
            else if (((string)obj["r"]).Contains("c_"))
            {
                // A "c_<slot>" item whose prefab type differs from the slot goes back to
                // inventory. A matching one, such as type "hat" in "c_hat", is put on the pet and
                // recorded in clothes.
                if (sampleItem.type != ((string)obj["r"]).Replace("c_", ""))
                {
                    if (sampleItem.generalType == "item" || sampleItem.generalType == "room")
                    {
                        inventory.Inventory.Add(id, (string)obj["n"]);
                    }
                    else if (sampleItem.generalType == "clothes")
                    {
                        clothesInv.Inventory.Add(id, (string)obj["n"]);
                    }
                }
                else
                {
                    Debug.Log("clothes room  " + (string)obj["r"] + " and the cloth is " + (string)obj["n"]);
                    Player.GetComponent<PetSetUp>().setOneCloth(((string)obj["r"]).Replace("c_", ""), id, true);
                    NodeIOClient.clothes[((string)obj["r"]).Replace("c_", "")] = obj["n"];
                }

            }
            else if (obj["y"] != null && (int)obj["y"] < -500)
            {
                // Items stored with y below -500 go to inventory even though "r" names a room; a
                // record with no "y" falls through to the room case.
                if (sampleItem.generalType == "item" || sampleItem.generalType == "room")
                {
                    inventory.Inventory.Add(id, (string)obj["n"]);
                }
                else if (sampleItem.generalType == "clothes")
                {
                    clothesInv.Inventory.Add(id, (string)obj["n"]);
                }
            }
            else
            {
                // Items are grouped by room key, and the list is created on first use.
                if (!house.Rooms.ContainsKey((string)obj["r"]))
                {
                    house.Rooms.Add((string)obj["r"], new List<string>());
                }
                house.Rooms[(string)obj["r"]].Add(id);
            }
        }
        // Only the current room is reloaded, and only on request; both bars are always
        // re-initialised and refreshed.
        if (refresh)
        {
            house.loadRoom(house.currentRoom);
        }

        inventory.initItem();
        clothesInv.initItem();
        inventory.refresh(); 
        clothesInv.refresh();
    }

    public void handleMessage(Message msg)
    {
        // Reading is rewound so the header byte is read first even if the message was read before;
        // only session messages are handled.
        msg.index = 0;
        
        Debug.Log("msg " + msg.ToString());
        var type = msg.GetByte(); 
        if(type == Message.HEADER_SESSION)
        {
            HandleSessionMsg(msg);
        }
    }

    private void HandleSessionMsg (Message msg)
    {
        // Each case below reads its own remaining fields in the order the server wrote them, right
        // after this key.
        String key = msg.GetString();
        Debug.Log("type " + key);
        switch (key)
        {
            case "af":
                SearchPopup.root.onAddResult(msg);
                break;
            case "acf":
                FriendRequestsPopup.main.acceptCallback(msg);
                break;
            case "sp":
                SearchPopup.root.onResult(msg);
            break;
            case "gf":
                FriendsPopup.main.onResult(msg);
                break;
            case "gfr":
                FriendRequestsPopup.main.onResult(msg);
                break;

            case "a":
                // Arguments are evaluated left to right, so the first string is the alert text and
                // the second is the item.
                MainFunctions.Alert(msg.GetString(), msg.GetString());
            break;
            case "uxp":
                 level.updateAmount(msg.GetInt());
                break;
            case "upc":
                 coins.updateAmount(msg.GetInt());
                 break;
            case "upt":
                 treats.updateAmount(msg.GetInt());
                 break;
            case "spin":
                Roulette.main.spinRoulette(msg.GetInt());
                break;
            case "addItems":
                // Places added items with the same "0", "c_" and room rules as setupInvRooms, but
                // without the "aq_", y or slot-type checks, so any "r" containing "c_" dresses the
                // pet. The room is reloaded only when an item lands in the room on screen.
                bool refresh = false;
                JSONNode objects = JSONNode.Parse(msg.GetString());
                foreach (var item in objects)
                {
                    string id = item.Key;
                    Debug.Log("key is " + id);
                    JSONNode obj = item.Value;
                    itemInfo sampleItem = Library.LoadAsset<GameObject>("items/" + (string)obj["n"]).GetComponent<itemInfo>();
                    if ((string)obj["r"] == house.currentRoom)
                    {
                        refresh = true;
                    }
                    if ((string)obj["r"] == "0")
                    {
                        if (sampleItem.generalType == "item" || sampleItem.generalType == "room")
                        {
                            inventory.Inventory.Add(id, (string)obj["n"]);
                        }
                        else if (sampleItem.generalType == "clothes")
                        {
                            clothesInv.Inventory.Add(id, (string)obj["n"]);
                        }
                    }
                    else if (((string)obj["r"]).Contains("c_"))
                    {
                        Player.GetComponent<PetSetUp>().setOneCloth(((string)obj["r"]).Replace("c_", ""), id, true);
                        NodeIOClient.clothes[((string)obj["r"]).Replace("c_", "")] = obj["n"];
                    }
                    else
                    {
                        if (!house.Rooms.ContainsKey((string)obj["r"]))
                        {
                            house.Rooms.Add((string)obj["r"], new List<string>());
                        }
                        house.Rooms[(string)obj["r"]].Add(id);
                    }
                }
                if (refresh)
                    house.loadRoom(house.currentRoom);

                inventory.initItem();
                clothesInv.initItem();
                inventory.refresh();
                clothesInv.refresh();
                break;
            case "RemItems":
                // Each id is tried against the inventory bar, then the clothes bar, then removed
                // from the house's current room. A bar is refreshed once after the loop, and only
                // if something was removed from it.
                bool removed = false;
                   bool removedClothes = false;
                JSONNode removeObjects = JSONNode.Parse(msg.GetString());
                foreach (var item in removeObjects)
                {
                    if (!inventoryBar.main.removeMe((string)item.Value, true))
                    {
                        Debug.Log("not from inventory");
                        if(!clothesBar.main.removeMe((string)item.Value, true))
                        {
                            houseSetUp.main.remItem("current", (string)item.Value, true);
                        }
                        else
                        {
                            removedClothes = true;
                        }

                    }
                    else
                    {
                        removed = true;
                        Debug.Log("removed from inventory");
                    }
                    
                }
                if (removed)
                {
                    inventoryBar.main.initRefresh();
                }
                if (removedClothes)
                {
                    clothesBar.main.initRefresh();
                }

            break;
            case "upData":
                // Only items currently instantiated in roomItems receive the new data and re-run
                // InitData; other ids are ignored.
                JSONNode data = JSONNode.Parse(msg.GetString());
                foreach (var item in data)
                {
                    if (houseSetUp.main.roomItems.ContainsKey(item.Key))
                    {
                        itemInfo itemObj = houseSetUp.main.roomItems[item.Key].GetComponent<itemInfo>();
                        itemObj.data = item.Value;
                        itemObj.InitData();

                    }
                }
            break;
            case "jroom":
                // Both room notices only log, each reading a string followed by a short.
                Debug.Log("i joined room " + msg.GetString() + " id: " + msg.GetShort());
            break;
            case "lroom":
                Debug.Log("i joined room " + msg.GetString() + " id: " + msg.GetShort());
            break;
        }
        
    }

    public void saveOne (int id)
    {
        // Buffer size is 10 plus the JSON length plus 8 for the two ints; a 50-character record
        // gives 68 bytes. The payload is "iu", a count of 1, the id and the record JSON.
        Message msg = new Message(new byte[10 + NodeIOClient.db["inv"][id.ToString()].ToString().Length + 2 * 4]);
        msg.bytes[0] = Message.HEADER_SESSION;
        msg.SetString("iu").SetInt(1).SetInt(id).SetString(NodeIOClient.db["inv"][id.ToString()].ToString());
        NodeIOClient.Socket.Send(msg.GetBuffer());
    }

    public void setupClothes ()
    {
        // Rebuilds clothes from non-"db" outfit values. Each inventory item whose "r" contains
        // "c_" then overrides its slot with the item name, and the result is written to the
        // "clothes" PlayerPrefs string.
        NodeIOClient.clothes = new JSONObject() ;
        foreach (var item in NodeIOClient.db["outfit"])
        {
            if (((string)item.Value).Split('_')[0] != "db")
            {
                NodeIOClient.clothes[item.Key] = item.Value;
            }

        }
        foreach (var item in NodeIOClient.db["inv"])
        {
            string id = item.Key;
            JSONNode obj = NodeIOClient.db["inv"][item.Key];
            if (((string)obj["r"]).Contains("c_"))
            {
                NodeIOClient.clothes[((string)obj["r"]).Replace("c_", "")] = obj["n"];

            }
        }
        JSONObject temp = new JSONObject();
        foreach (var item in NodeIOClient.clothes)
        {
            if (((string)item.Value).Split('_')[0] != "db")
            {
                temp[item.Key] = item.Value;
            }
            else
            {
                JSONObject t = new JSONObject();
                t["n"] = NodeIOClient.db["inv"][((string)item.Value).Split('_')[1]]["n"];
                // "db_<id>" values are stored as "obj_" followed by a JSON object holding only the
                // item name.
                temp[item.Key] = "obj_" + t.ToString();
            }
        }

        PlayerPrefs.SetString("clothes", temp.ToString());


    }

    public void saveInventory()
    {
        // Ids queued in toupdateExtra are always sent, whether or not they changed, and the queue
        // is emptied right away.
        List<string> changedItems = new List<string>();
       
        foreach (var item in toupdateExtra)
        {
            changedItems.Add(item.Key);
        }
        toupdateExtra.Clear();
        // Only the room on screen is scanned, so house.Rooms must contain currentRoom or the
        // indexer throws.
        KeyValuePair<string, List<string>> room = new KeyValuePair<string, List<string>>(house.currentRoom, house.Rooms[house.currentRoom]);

        int packetlen = 0;
        foreach (string item in room.Value)
        {

            string type = Library.LoadAsset<GameObject>("items/" + (string)NodeIOClient.db["inv"][item.ToString()]["n"]).GetComponent<itemInfo>().type;
            // Wallpaper and tiles only have their room key checked and updated; position, scale
            // and pdata are not compared for them.
            if (type == "wallpaper" || type == "tile")
            {
                Debug.Log("checking for wallpaper change");
                if (NodeIOClient.db["inv"][item.ToString()]["r"] != room.Key)
                {
                    Debug.Log("change detected");
                    NodeIOClient.db["inv"][item.ToString()]["r"] = room.Key;
                    changedItems.Add(item);
                    packetlen += NodeIOClient.db["inv"][item.ToString()].ToString().Length;
                }
                continue;
            }

            // Any result other than -1 means some field differs, and the whole record is rewritten
            // from the live object.
            int checker = compareFunc(item, room);
            Debug.Log("got " + checker + " from " + item);
            if (checker != -1)
            {
                // Non-empty live pdata is merged into db with copyNode, so keys that only db's
                // pdata holds are kept.
                if (house.roomItems[item].GetComponent<itemInfo>().pdata != null && house.roomItems[item].GetComponent<itemInfo>().pdata.Count != 0)
                {
                    if (NodeIOClient.db["inv"][item.ToString()]["pdata"] == null)
                        NodeIOClient.db["inv"][item.ToString()]["pdata"] = new JSONObject();
                    MainFunctions.copyNode(NodeIOClient.db["inv"][item.ToString()]["pdata"], house.roomItems[item].GetComponent<itemInfo>().pdata);
                }


                // An item leaving a worn "c_<slot>" has that slot set to "none" in both clothes
                // and outfit before its "r" is overwritten.
                if (((string)NodeIOClient.db["inv"][item.ToString()]["r"]).Split('_')[0] == "c")
                {
                    NodeIOClient.clothes[((string)NodeIOClient.db["inv"][item.ToString()]["r"]).Split('_')[1]] = "none";
                    NodeIOClient.db["outfit"][((string)NodeIOClient.db["inv"][item.ToString()]["r"]).Split('_')[1]] = "none";
                }

                NodeIOClient.db["inv"][item.ToString()]["r"] = room.Key;
                NodeIOClient.db["inv"][item.ToString()]["sortingId"] = house.roomItems[item].GetComponent<itemInfo>().sortingId;
                // Rounded to two decimals, the same rounding compareFunc uses, so an unmoved item
                // compares equal next time; 1.2345 is stored as 1.23.
                NodeIOClient.db["inv"][item.ToString()]["x"] = (double)(Mathf.Round(house.roomItems[item].transform.position.x * 100f) / 100f);
                NodeIOClient.db["inv"][item.ToString()]["y"] = (double)(Mathf.Round(house.roomItems[item].transform.position.y * 100f) / 100f);
                // Scale and rotation are saved only for objects under the "Items" parent. "s" is
                // the absolute x scale and "sx" keeps the sign, so a mirrored item at -1 stores s
                // 1 and sx -1.
                if (house.roomItems[item].transform.parent.name == "Items")
                {
                    NodeIOClient.db["inv"][item.ToString()]["s"] = (double)(Mathf.Round(Mathf.Abs(house.roomItems[item].transform.localScale.x) * 100f) / 100f);
                    NodeIOClient.db["inv"][item.ToString()]["sx"] = (double)(Mathf.Round(house.roomItems[item].transform.localScale.x * 100f) / 100f);
                    NodeIOClient.db["inv"][item.ToString()]["rot"] = (double)(Mathf.Round(house.roomItems[item].transform.rotation.eulerAngles.z * 100f) / 100f);

                }
                changedItems.Add(item);
                packetlen += NodeIOClient.db["inv"][item.ToString()].ToString().Length;

            }


        }
        // Each worn "db_<id>" piece whose record is not yet "c_<slot>" is moved to that slot in
        // inv, outfit and clothes, and then queued.
        foreach (var item in Player.GetComponent<PetSetUp>().outfit)
        {

            if (item.Value.Split('_')[0] == "db")
            {
                string id = (item.Value.Split('_')[1]);
                if (NodeIOClient.db["inv"][id.ToString()]["r"] != "c_" + item.Key)
                {
                    NodeIOClient.db["inv"][id.ToString()]["r"] = "c_" + item.Key;
                    NodeIOClient.db["outfit"][item.Key] = "db_" + id;
                    NodeIOClient.clothes[item.Key] = NodeIOClient.db["inv"][id.ToString()]["n"];
                    changedItems.Add(id);
                    packetlen += NodeIOClient.db["inv"][id.ToString()].ToString().Length;
                }
            }
        }




        // Everything held in either bar must have "r" set to "0" in db.
        foreach (var item in inventory.Inventory)
        {
            if (NodeIOClient.db["inv"][item.Key.ToString()]["r"] != "0")
            {
                NodeIOClient.db["inv"][item.Key.ToString()]["r"] = "0";
                changedItems.Add(item.Key);
                packetlen += NodeIOClient.db["inv"][item.Key.ToString()].ToString().Length;
            }
        }
        foreach (var item in clothesInv.Inventory)
        {
            if (NodeIOClient.db["inv"][item.Key.ToString()]["r"] != "0")
            {
                NodeIOClient.db["inv"][item.Key.ToString()]["r"] = "0";
                changedItems.Add(item.Key);
                packetlen += NodeIOClient.db["inv"][item.Key.ToString()].ToString().Length;
            }
        }
        if (changedItems.Count > 0)
        {
            // The buffer allows 8 bytes per JSON character plus 200 per item; two items totalling
            // 120 characters give 10 + 960 + 400 = 1370 bytes.
            Message msg = new Message(new byte[10 + packetlen * 8 + changedItems.Count * 200]);
            Debug.Log("bytes total " + (10 + packetlen + changedItems.Count * 4));
            msg.bytes[0] = Message.HEADER_SESSION;
            // Layout: the session header byte, "iu", the item count, then an id string and a
            // record JSON string for each item.
            msg.SetString("iu").SetInt(changedItems.Count);
            foreach (var item in changedItems)
            {
                Debug.Log("hbd : " + NodeIOClient.db["inv"][item.ToString()].ToString());
                msg.SetString(item).SetString(NodeIOClient.db["inv"][item.ToString()].ToString());
            }
            NodeIOClient.Socket.Send(msg.GetBuffer());
        }
        // Runs after the db changes above, so the saved clothes string reflects them.
        setupClothes();

    }

    /// <summary>
    /// Checks the fields in a fixed order and returns the first mismatch: 1 pdata, 2 room, 3 x, 4
    /// y, 5 rotation, 6 scale, 7 sortingId. It returns -1 when all match. The pdata check only
    /// looks at keys present on the live item.
    /// </summary>
    public int compareFunc(string itemid, KeyValuePair<string, List<string>> room)
    {
        if (!MainFunctions.compare(NodeIOClient.db["inv"][itemid.ToString()]["pdata"], house.roomItems[itemid].GetComponent<itemInfo>().pdata))
        {
            return 1;
        }
        if (NodeIOClient.db["inv"][itemid.ToString()]["r"] != room.Key)
        {
            return 2;
        }
        if (NodeIOClient.db["inv"][itemid.ToString()]["x"] != (double)(Mathf.Round(house.roomItems[itemid].transform.position.x * 100f) / 100f))
        {
            return 3;
        }
        if (NodeIOClient.db["inv"][itemid.ToString()]["y"] != (double)(Mathf.Round(house.roomItems[itemid].transform.position.y * 100f) / 100f))
        {
            return 4;
        }
        if (NodeIOClient.db["inv"][itemid.ToString()]["rot"] != (double)(Mathf.Round(house.roomItems[itemid].transform.rotation.eulerAngles.z * 100f) / 100f))
        {
            return 5;
        }
        // Scale is compared with a float tolerance, while the other numeric fields must match
        // exactly after rounding.
        if (!Mathf.Approximately((float)NodeIOClient.db["inv"][itemid.ToString()]["s"], (float)(Mathf.Round(house.roomItems[itemid].transform.localScale.x * 100f) / 100f)))
        {
            return 6;
        }
        if (NodeIOClient.db["inv"][itemid.ToString()]["sortingId"] != house.roomItems[itemid].GetComponent<itemInfo>().sortingId)
        {
            return 7;
        }
        return -1;
    }

    public MainMenuHandler()
    {
    }

    List<int> ClothesRoomUpdate = new List<int>();

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Holds item ids that the next saveInventory sends regardless of the diff; only the keys are
    /// read.
    /// </summary>
    public Dictionary<string, int> toupdateExtra = new Dictionary<string, int>();
}
