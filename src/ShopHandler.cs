/*
 * Sets up a shop scene from the server's shop data and the client's own account data. If the shop
 * is marked online, it also joins a shared room and mirrors the other players in it. Awake
 * registers this object with ServerManager and records the current place. Start then fills in
 * currencies, outfit, room items and the camera position before deciding whether to join. Room
 * messages begin with a string opcode and update the players dictionary, which maps server ids to
 * spawned pet objects. Session messages arriving through handleMessage raise alerts or update
 * experience and currency amounts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopHandler : MonoBehaviour, msgHandler<Message>
{
    private List<int> ClothesRoomUpdate = new List<int>();
    public LevelFunctions level;
    public CurrencyFunctions coins;
    public CurrencyFunctions treats;
    public GameObject Player;
    /// <summary>
    /// Static handle set in Awake, so other scripts can reach the latest shop handler.
    /// </summary>
    public static ShopHandler main;
    public ShopSetUp house;
    public NodeRoom cRoom;
    public GameObject playersParent;
    /// <summary>
    /// Assigned from the "aps" room message; the local Player is stored in players under this id.
    /// </summary>
    public uint myId;
    /// <summary>
    /// Keyed by server player id. Entries are added by "aps" and "ap" and removed by "rp". The room
    /// handlers skip ids that are missing or whose object is null.
    /// </summary>
    public Dictionary<uint, GameObject> players = new Dictionary<uint, GameObject>();

    private void Awake()
    {
        // Hands this scene's game object to ServerManager before any Start runs.
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing = base.gameObject;
        // The place name is the prefix "shop_" joined to the current shop key, e.g. shop key "x"
        // gives "shop_x".
        ServerManager.currentPlace = "shop_" + ServerManager.currentShop;
        main = this;
    }

    private void Start()
    {
        setupCurrencies();
        setupOutfit();
        setupShopInv();
        checkOnline();
    }

    public void handleJoinedRoom(NodeRoom room)
    {
        // A joined room is kept only when its type equals the current shop key.
        if (room.type == ServerManager.currentShop)
        {
            cRoom = room;
        }
    }

    public void handleLeftRoom(NodeRoom room)
    {
    }

    public void handleRoomMessage(NodeRoom room, Message msg)
    {
        string type = msg.GetString();
        Debug.Log("got msg : " + type);
    }

    private void checkOnline()
    {
        // The shop's "online" flag comes from its ShopsData entry; when it is false, no room is
        // joined and the scene works offline.
        if ((bool)ServerManager.ShopsData[ServerManager.currentShop]["online"])
        {
            // The position is sent as whole hundredths of a unit, e.g. x = 1.234 becomes
            // floor(123.4) = 123. Incoming positions are divided by 100 to reverse this.
            int pos = (int)Mathf.Floor(Player.transform.position.x * 100f);
            NodeIOClient.server.JoinPublicShop(ServerManager.currentShop, pos, onJoinedShop);
        }
    }

    private void onJoinedShop(NodeRoom room)
    {
        cRoom = room;
        Debug.Log("joined room : " + room.type);
        // From here on, messages for this room are routed to onRoomMsg.
        room.MsgHandler = onRoomMsg;
    }

    private void onRoomMsg(Message msg)
    {
        // The fields after the opcode are read in the order the server wrote them, so the order of
        // the Get calls in each case must match the message layout.
        string opcode = msg.GetString();
        Debug.Log("got room msg xd : " + opcode);
        switch (opcode)
        {
            case "c":
                {
                    uint playerId = msg.GetUInt();
                    string text = msg.GetString();
                    Debug.Log("got chat msg : [" + playerId + "] : " + text);
                    // Chat for an unknown or already destroyed player is dropped.
                    if (players.ContainsKey(playerId))
                    {
                        if (players[playerId] != null)
                        {
                            players[playerId].GetComponent<PetHome>().addChat(text);
                        }
                    }
                    break;
                }
            case "pm":
                {
                    Debug.Log("pmoved");
                    uint playerId = msg.GetUInt();
                    if (players.ContainsKey(playerId))
                    {
                        if (players[playerId] != null)
                        {
                            // The target x arrives in hundredths, e.g. 250 moves the pet toward x
                            // = 2.5.
                            players[playerId].GetComponent<PetHome>().goTo(msg.GetInt() / 100f);
                        }
                    }
                    break;
                }
            case "a":
                {
                    Debug.Log("paction");
                    uint playerId = msg.GetUInt();
                    GameObject go = null;
                    // The item key follows the player id. A key not found in house.roomItems
                    // leaves go null, and action is called with no object.
                    string itemKey = msg.GetString();
                    if (house.roomItems.ContainsKey(itemKey))
                    {
                        go = house.roomItems[itemKey];
                    }
                    if (players.ContainsKey(playerId))
                    {
                        if (players[playerId] != null)
                        {
                            // C# evaluates arguments left to right, so the remaining fields are
                            // read in order: a string, an int in hundredths, then another string.
                            players[playerId].GetComponent<PetHome>().action(go, msg.GetString(), msg.GetInt() / 100f, msg.GetString());
                        }
                    }
                    break;
                }
            case "aps":
                {
                    // "aps" carries the local id, then a short count, then that many player
                    // records: id, name, an unused string, outfit JSON and x in hundredths.
                    myId = msg.GetUInt();
                    // Registering the local Player lets chat, move and action messages addressed
                    // to this client reach it.
                    players[myId] = Player;
                    short count = msg.GetShort();
                    for (short i = 0; i < count; i++)
                    {
                        uint playerId = msg.GetUInt();
                        string name = msg.GetString();
                        // This string field is read only to advance past it.
                        msg.GetString();
                        string outfit = msg.GetString();
                        int x = msg.GetInt();
                        // Each remote pet comes from the basics/PlayerShop prefab under
                        // playersParent. Only x comes from the message; y and z keep the prefab's
                        // values.
                        GameObject pet = Object.Instantiate(Library.LoadAsset("basics/PlayerShop"), playersParent.transform);
                        pet.transform.position = new Vector3(x / 100f, pet.transform.position.y, pet.transform.position.z);
                        pet.GetComponent<PetSetUp>().setOutfit(SimpleJSON.JSON.Parse(outfit));
                        pet.GetComponent<PetSetUp>().setName(name);
                        pet.GetComponent<PetSetUp>().DecideLight();
                        // Assigning through the indexer adds the id or replaces its existing
                        // entry.
                        players[playerId] = pet;
                        MainFunctions.spawnEffect("MagicBuffPink", pet.transform.position);
                    }
                    break;
                }
            case "ap":
                {
                    // "ap" adds a single player, using the same field layout as one record of
                    // "aps".
                    uint playerId = msg.GetUInt();
                    string name = msg.GetString();
                    msg.GetString();
                    string outfit = msg.GetString();
                    int x = msg.GetInt();
                    GameObject pet = Object.Instantiate(Library.LoadAsset("basics/PlayerShop"), playersParent.transform);
                    pet.transform.position = new Vector3(x / 100f, pet.transform.position.y, pet.transform.position.z);
                    pet.GetComponent<PetSetUp>().setOutfit(SimpleJSON.JSON.Parse(outfit));
                    pet.GetComponent<PetSetUp>().setName(name);
                    pet.GetComponent<PetSetUp>().DecideLight();
                    players[playerId] = pet;
                    MainFunctions.spawnEffect("MagicBuffPink", pet.transform.position);
                    break;
                }
            case "rp":
                {
                    // "rp" plays a poof at the pet's position, destroys it and drops its id. An id
                    // whose object is already null is left in the dictionary.
                    uint playerId = msg.GetUInt();
                    if (players.ContainsKey(playerId))
                    {
                        if (players[playerId] != null)
                        {
                            MainFunctions.spawnEffect("MagicPoof", players[playerId].transform.position);
                            Object.Destroy(players[playerId]);
                            players.Remove(playerId);
                        }
                    }
                    break;
                }
        }
    }

    public void askLeave()
    {
        // Leaving is attempted only once a room has been joined and is still entered.
        if (cRoom != null && cRoom.inside)
        {
            cRoom.leave();
        }
    }

    public void sendChatMsg(string txt)
    {
        // The buffer size is 100 plus the text length, e.g. a 20-character text asks for 120. The
        // message is the opcode "c" followed by the text, so cRoom must already be joined.
        int estimatedMessageSize = 100 + txt.Length;
        cRoom.createMsg((uint)estimatedMessageSize).SetString("c").SetString(txt).Send();
    }

    public void setupShopInv()
    {
        // The house gets the shop's raw item database and item list before the items are grouped
        // by room.
        house.currentDB = ServerManager.ShopsData[ServerManager.currentShop]["items"];
        house.itemsList = ServerManager.ShopsData[ServerManager.currentShop]["itemsList"];
        house.Rooms.Clear();
        // Each item key is grouped under its room id "r" in house.Rooms. Wallpaper and tile items
        // also record their key as house.wallpaper or house.tile, and when several exist, the last
        // one iterated is kept.
        foreach (KeyValuePair<string, SimpleJSON.JSONNode> entry in ServerManager.ShopsData[ServerManager.currentShop]["items"])
        {
            string key = entry.Key;
            SimpleJSON.JSONNode value = entry.Value;
            Debug.Log("item is " + (string)value["n"] + " and room is " + (string)value["r"]);
            // The item's type comes from the itemInfo component on the prefab at items/ plus the
            // item's "n" value. A prefab without that component falls through to the plain
            // grouping branch.
            itemInfo info = Library.LoadAsset<GameObject>("items/" + (string)value["n"]).GetComponent<itemInfo>();
            if (info != null && info.type == "wallpaper")
            {
                house.wallpaper = key;
                if (!house.Rooms.ContainsKey(value["r"]))
                {
                    house.Rooms.Add(value["r"], new List<string>());
                }
                house.Rooms[value["r"]].Add(key);
            }
            else if (info != null && info.type == "tile")
            {
                house.tile = key;
                Debug.Log("niggggger");
                if (!house.Rooms.ContainsKey(value["r"]))
                {
                    house.Rooms.Add(value["r"], new List<string>());
                }
                house.Rooms[value["r"]].Add(key);
            }
            else
            {
                if (!house.Rooms.ContainsKey(value["r"]))
                {
                    house.Rooms.Add(value["r"], new List<string>());
                }
                house.Rooms[value["r"]].Add(key);
            }
        }
        // Room "1" is loaded only after every item has been grouped, and the size is applied after
        // that.
        house.loadRoom("1");
        house.setSize(ServerManager.ShopsData[ServerManager.currentShop]["shopSize"]);
        // The left edge of the shop is at -shopSize/2, and the camera's half width is
        // orthographicSize × aspect. For example, shopSize 20, orthographicSize 5 and aspect 1.6
        // give x = -10 + 8 = -2, so the view starts flush with the shop's left edge.
        Player.transform.position = new Vector3(-(int)ServerManager.ShopsData[ServerManager.currentShop]["shopSize"] * 0.5f + Camera.main.orthographicSize * Camera.main.aspect, Player.transform.position.y, Player.transform.position.z);
        // The camera gets the same x as the Player so both start at that left edge.
        Camera.main.transform.position = new Vector3(-(int)ServerManager.ShopsData[ServerManager.currentShop]["shopSize"] * 0.5f + Camera.main.orthographicSize * Camera.main.aspect, Camera.main.transform.position.y, Camera.main.transform.position.z);
    }

    public void setupCurrencies()
    {
        // Currency and level amounts come from the client's database fields "coins", "treats" and
        // "xp".
        coins.Set(NodeIOClient.db["coins"], true);
        treats.Set(NodeIOClient.db["treats"], true);
        level.Set(NodeIOClient.db["xp"], true);
    }

    public void setupOutfit()
    {
        Debug.Log("clothes are " + NodeIOClient.clothes);
        Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.clothes);
        // The displayed name is the client's "id" field.
        Player.GetComponent<PetSetUp>().setName(NodeIOClient.db["id"]);
    }

    public void handleMessage(Message msg)
    {
        // The read index is reset so the header byte is read from the start, whatever earlier
        // reads consumed.
        msg.index = 0;
        Debug.Log("msg " + msg);
        byte type = msg.GetByte();
        // Anything other than a session message is ignored here.
        if (type != Message.HEADER_SESSION)
        {
            return;
        }
        HandleSessionMsg(msg);
    }

    private void HandleRoomMsg(Message msg)
    {
        short num = msg.GetShort();
        string str = msg.GetString();
        Debug.Log("rid " + num + " type " + str);
    }

    private void HandleSessionMsg(Message msg)
    {
        string text = msg.GetString();
        Debug.Log("type " + text);
        switch (text)
        {
            case "a":
                // The two strings are read in order and passed as the alert's arguments.
                MainFunctions.Alert(msg.GetString(), msg.GetString());
                break;
            case "uxp":
                level.updateAmount(msg.GetInt());
                break;
            case "upc":
                // The amount is applied to the CurrencyFunctions component on the coins object's
                // own game object.
                coins.gameObject.GetComponent<CurrencyFunctions>().updateAmount(msg.GetInt());
                break;
            case "upt":
                treats.gameObject.GetComponent<CurrencyFunctions>().updateAmount(msg.GetInt());
                break;
            default:
                Debug.Log("unkown msg : " + text);
                break;
        }
    }

    private void Update()
    {
    }
}
