/*
 * Builds the scene for visiting a friend's house: the player's own coins, treats, level and outfit
 * come from NodeIOClient.db, while the rooms, placed items and inventory lists come from the
 * friend's data in NodeIOClient.fdb. Awake registers the handler with the ServerManager and marks
 * the place as "friendhome" before Start fills the scene. setupInvRooms sorts every friend item by
 * its room code into the inventory bars, aquarium contents or a house room, and then redraws the
 * bars. Incoming messages pass through handleMessage and HandleSessionMsg, which update the
 * currency displays, and through handleRoomMessage, which reads messages for the current house
 * room.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;
using DG.Tweening;

public class friendHouseHandler : MonoBehaviour, msgHandler<Message>
{
    public LevelFunctions level;
    public CurrencyFunctions coins;
    public CurrencyFunctions treats;
    public GameObject Player;
    public GameObject PlayerVisited;
    public inventoryBar inventory;
    public clothesBar clothesInv;
	public houseSetUp house;
    public static friendHouseHandler main;

    void Awake()
    {
        main = this;
        // The ServerManager is found by object name, so the scene must hold an object called
        // "ServerManager" with that component.
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing = this.gameObject;
        ServerManager.currentPlace = "friendhome";
        Debug.Log("lmao");
    }

    // Start is called before the first frame update
    void Start()
    {
        // Currencies and outfits are the visitor's own; rooms and inventory belong to the friend.
        setupCurrencies();
        setupRooms();
        setupInvRooms();
        setupOutfit();
    }

    List<int> ClothesRoomUpdate = new List<int>();

    public void handleJoinedRoom(NodeRoom room)
    {

    }

    public void handleLeftRoom(NodeRoom room)
    {
        
    }

    public void handleRoomMessage(NodeRoom room, Message msg)
    {
        // Only messages from the house room in ServerManager.root.cHouse are read; the first
        // string in each is its type.
        if(room.id == ServerManager.root.cHouse.id)
        {
            string msgtype = msg.GetString();
            switch(msgtype)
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

    public void setupCurrencies()
    {
        // Each value is cast to int and passed with true.
        coins.Set((int)NodeIOClient.db["coins"],true);
        treats.Set((int)NodeIOClient.db["treats"],true);
        level.Set((int)NodeIOClient.db["xp"],true);
    }

    public void setupOutfit()
    {
        Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.db["outfit"]);
        // currDb is set to the friend's data before setOutfit runs on the visited pet.
        PlayerVisited.GetComponent<PetSetUp>().currDb = NodeIOClient.fdb;
        PlayerVisited.GetComponent<PetSetUp>().setOutfit(NodeIOClient.fdb["outfit"]);
    }

    /// <summary>
    /// Replaces the house's room data with every room node in the friend's data.
    /// </summary>
    public void setupRooms()
    {
        house.RoomsData.Clear();
        foreach(KeyValuePair<string,JSONNode> room in NodeIOClient.fdb["room"])
        {
            house.RoomsData[room.Key] = room.Value;
        }
       
    }

    /// <summary>
    /// Each fdb inventory entry goes to one place by its room code "r": "0" means the inventory
    /// bars, a code starting "aq_" names an aquarium by id, and any other code names a house room.
    /// The bars and the room lists are cleared first, and the keys of fdb["inv"] are distinct, so
    /// no Add meets an existing id.
    /// </summary>
    public void setupInvRooms(bool refresh = true)
    {
        house.currentDB = NodeIOClient.fdb["inv"];
        house.Rooms.Clear();
        inventory.Inventory.Clear();
        clothesInv.Inventory.Clear();
        foreach(KeyValuePair<string,JSONNode> item in NodeIOClient.fdb["inv"])
        {
            string id = item.Key;
            JSONNode invItem = NodeIOClient.fdb["inv"][item.Key];
            itemInfo thisItem = Library.LoadAsset<GameObject>("items/" + (string)invItem["n"]).GetComponent<itemInfo>(); 
            if(invItem["r"] == "0")
            {
                
                // Items with a generalType other than item, room or clothes are not listed in
                // either bar.
                if(thisItem.generalType == "item" || thisItem.generalType == "room")
                {
                    inventory.Inventory.Add(id,(string)invItem["n"]);
                }
                else if(thisItem.generalType == "clothes")
                {
                    clothesInv.Inventory.Add(id,(string)invItem["n"]);
                }
            }

            else if(((string)invItem["r"]).IndexOf("aq_") == 0)
            {
                Debug.Log(NodeIOClient.fdb["inv"][((string)invItem["r"]).Remove(0,3)]["data"]["fishes"]["db_" + id]);
                Debug.Log(((string)invItem["r"]).Remove(0,3));
                Debug.Log("db_" + id);
                // When the tank, its pdata, its fish list or this fish's entry is missing, the
                // fish is listed in the bar instead, so it is not lost from view.
                if(NodeIOClient.fdb["inv"][((string)invItem["r"]).Remove(0,3)] == null || NodeIOClient.fdb["inv"][((string)invItem["r"]).Remove(0,3)]["pdata"] == null || NodeIOClient.fdb["inv"][((string)invItem["r"]).Remove(0,3)]["pdata"]["fishes"] == null ||  NodeIOClient.fdb["inv"][((string)invItem["r"]).Remove(0,3)]["pdata"]["fishes"]["db_" + id] == null)
                {
                    if(thisItem.generalType == "item" || thisItem.generalType == "room")
                    {
                        inventory.Inventory.Add(id,(string)invItem["n"]);
                    }
                    else if(thisItem.generalType == "clothes")
                    {
                        clothesInv.Inventory.Add(id,(string)invItem["n"]);
                    }
                }
                
            }
            else
            {
                if(((string)invItem["r"]).Contains("c_"))
                {
                   // Each room code gets its list on first use; the ids then follow in fdb order.
                   if(!house.Rooms.ContainsKey((string)invItem["r"]))
                    {
                        house.Rooms.Add((string)invItem["r"],new List<string>());
                    }
                    house.Rooms[(string)invItem["r"]].Add(id);
                }
                else
                {
                    if(!house.Rooms.ContainsKey((string)invItem["r"]))
                    {
                        house.Rooms.Add((string)invItem["r"],new List<string>());
                    }
                    house.Rooms[(string)invItem["r"]].Add(id);
                }
            }
            
            
        }

        // The current room reloads only when refresh is true; the bars are always recounted and
        // then redrawn.
        if(refresh)house.loadRoom(house.currentRoom);
        inventory.initItem();
        clothesInv.initItem();
        inventory.refresh();
        clothesInv.refresh();
    }

    public void handleMessage(Message msg)
    {
        // Resetting index makes reading start at the first byte even if the message was read
        // before; that byte selects the handler.
        msg.index = 0;
        Debug.Log("msg "+msg);

        var msgType = msg.GetByte();

        switch(msgType)
        {
            case (byte)MsgType.Session:
                HandleSessionMsg(msg);
                break;
        }
    }

    private void HandleSessionMsg(Message msg)
    {
        // The session subtype is a string; "upc" and "upt" each carry a new int amount for coins
        // and treats.
        string ptId = msg.GetString();
        Debug.Log("type " + ptId);
        switch(ptId)
        {
            case "upc":
                coins.gameObject.GetComponent<CurrencyFunctions>().updateAmount(msg.GetInt());
            break;
            case "upt":
                treats.gameObject.GetComponent<CurrencyFunctions>().updateAmount(msg.GetInt());
            break;
            case "jroom":
                // The room name and short id are read off the message here and only logged.
                Debug.Log("i joined room " + msg.GetString() + " id: " + msg.GetShort());
            break;
            case "lroom":
                Debug.Log("i joined room " + msg.GetString() + " id: " + msg.GetShort());
                break;
        }
    }

    void Update()
    {

    }
}
