/*
 * Runs the client side of the fishing scene from the account snapshot in NodeIOClient.db. Awake
 * publishes the instance as main, hands this object to the ServerManager and marks the place as
 * fishing. Start then fills the coin and treat counters, dresses the player and rebuilds the
 * inventory. Server messages enter through handleMessage, which reads a protocol byte and passes
 * session messages to HandleSessionMsg, where a type string picks the action, such as forwarding a
 * catch to fishingScript. Fields are read in sequence, so each case must read its payload in the
 * order it was written.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using SimpleJSON;
using DG.Tweening;

public class FishingSceneHandler : MonoBehaviour, msgHandler<Message>
{
    public CurrencyFunctions coins;
    public CurrencyFunctions treats;
    public GameObject Player;
    public fishInventory inventory;
    public fishingScript fishingscr;
    public static FishingSceneHandler main;
    void Awake()
    {
        main = this;
        // Done in Awake so the ServerManager refers to this object before any Start in the scene
        // runs.
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing=this.gameObject;
        ServerManager.currentPlace="fishing";
        
    }
    void Start()
    {
        setupCurrencies();
        setupOutfit();
        setUpItems();
    }
    public void handleJoinedRoom(NodeRoom room)
    {

    }
    public void handleLeftRoom(NodeRoom room)
    {

    }

    public void handleRoomMessage(NodeRoom room, Message msg)
    {
        if (room.id==ServerManager.root.cHouse.id)//what would happen only if this room has the same id as the last house it was in.
        {
            // The type string is the first field read, and any type without a case is ignored.
            var type=msg.GetString();
            switch (type)
            {
                case "pj"://player jumpstart
                    addPlayer(msg);
                    break;
                
                case "pm"://player move
                    break;
            }
        }
    }

    void addPlayer(Message msg)
    {

    }
    void movePlayer(Message msg)
    {
    }
    public void setupCurrencies()
    {
        coins.Set((int)NodeIOClient.db["coins"],true);
        treats.Set((int)NodeIOClient.db["treats"],true);
    }
    public void setupOutfit()
    {
        Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.clothes);
    }
    /// <summary>
    /// Clears the inventory, then loads the prefab named by each inv entry's "n" field and keeps
    /// the entry only if its "r" is "0" and the prefab's generalType is "item" or "room". For
    /// example, key "5" with n "rod" and r "0" gives Inventory["5"] = "rod".
    /// </summary>
    public void setUpItems()
    {
        inventory.Inventory.Clear();
        foreach (var item in NodeIOClient.db["inv"])
        {
            var itemObj=Library.LoadAsset<GameObject>("items/"+(string)item.Value["n"]).GetComponent<itemInfo>();
            if (item.Value["r"] == "0")
            {
                if (itemObj.generalType == "item" || itemObj.generalType == "room")
                {
 					inventory.Inventory.Add(item.Key,(string)item.Value["n"]);
                }
            }
        }
        inventory.initItem();
        inventory.refresh();
    }
    public void handleMessage(Message msg)
    {
        // Rewinds the read cursor so the protocol byte is read from the start even if this message
        // was read before. Protocols other than Session are ignored.
        msg.index=0;
        Debug.Log("msg "+msg);
        var protocol = msg.GetByte();
        switch (protocol)
        {
            case (byte)MsgType.Session:
                HandleSessionMsg(msg);
            break;
            default:
            break;
        }
    }
    void HandleSessionMsg(Message msg)
    {
        var type=msg.GetString();
        Debug.Log("type "+type);
        switch (type)
        {
            case "upc"://update coins
                coins.GetComponent<CurrencyFunctions>().updateAmount(msg.GetInt());
            break;
            case "upt"://update treats
                treats.GetComponent<CurrencyFunctions>().updateAmount(msg.GetInt());
            break;
            case "addItem":
                break;
            
            case "fishc":
                fishingscr.caughtFish(msg.GetString());
                break;
            
            case "RemItems":
                bool changes=false;

                var items=SimpleJSON.JSON.Parse(msg.GetString());
                // Values are item ids, and the inventory is refreshed once, only if some removeMe
                // call returned true.
                foreach (var item in items)
                {
                    if (fishInventory.main.removeMe((string)item.Value, true))
                    {
                        changes=true;
                        Debug.Log("removed from inventory");
                    }
                }
                if (changes)
                {
                    fishInventory.main.initRefresh();
                }
                break;
            
            case "upData":
                // Keys name room items. Keys missing from houseSetUp.main.roomItems are skipped,
                // and matched items get the new data and rerun InitData.
                foreach (var item in SimpleJSON.JSON.Parse(msg.GetString()))
                {
                    if (houseSetUp.main.roomItems.ContainsKey(item.Key))
                    {
                        var ii=houseSetUp.main.roomItems[item.Key].GetComponent<itemInfo>();
                        ii.data=item.Value;
                        ii.InitData();
                    }
                }
                break;
            case "jroom":
                // The concatenation is evaluated left to right, so the string is read before the
                // short.
                Debug.Log("i joined room "+msg.GetString()+" id: "+msg.GetShort());
                break;
            case "lroom":
                Debug.Log("i joined room "+msg.GetString()+" id: "+msg.GetShort());
                break;
        }
    }
    public void saveOne(int id)
    {
        // Sends "iu" with a count of 1, the id and the item's JSON text. The buffer is the text
        // length plus 18, e.g. 58 bytes for a 40-character item.
        Message msg = new Message(new byte[10+NodeIOClient.db["inv"][id.ToString()].ToString().Length+8]);
        msg.bytes[0] = Message.HEADER_SESSION;
        msg.SetString("iu").SetInt(1).SetInt(id).SetString(NodeIOClient.db["inv"][id.ToString()].ToString());
        NodeIOClient.Socket.Send(msg.GetBuffer());
    }
    List<int> ClothesRoomUpdate=new List<int>();

    /// <summary>
    /// Copies outfit slots first, then each inv item whose "r" contains "c_" overrides the slot
    /// named by "r" without "c_". For example, r "c_hat" with n "cap" gives clothes["hat"] = "cap".
    /// </summary>
    public void setupClothes()
    {
        NodeIOClient.clothes=new JSONObject();
        foreach (var item in NodeIOClient.db["outfit"])
        {
            NodeIOClient.clothes[item.Key]=item.Value;//set clothes to dress up in
        }
        foreach (var item in NodeIOClient.db["inv"])
        {
            var invItem=NodeIOClient.db["inv"][item.Key];
            if (((string)invItem["r"]).Contains("c_"))
            {
                NodeIOClient.clothes[((string)invItem["r"]).Replace("c_","")]=invItem["n"];//set clothes to dress up in
            }
        }
    }
    void Update()
    {
        
    }
}
