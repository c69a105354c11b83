/*
 * Runs the words game scene's network side: Awake registers it with the ServerManager and as the
 * static main, and Start loads coins, treats, XP and outfit from cached client data before joining
 * the current public shop. Session messages come in through handleMessage and update the currency
 * and level displays or show alerts. Chat goes out through the room stored when the join
 * completes.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class WordsGameHandler : MonoBehaviour, msgHandler<Message>
{
    public LevelFunctions level;
    public CurrencyFunctions coins;
    public CurrencyFunctions treats;

    public GameObject Player;




    /// <summary>
    /// Set in Awake so other scripts can reach the live handler; it holds the most recently woken
    /// instance.
    /// </summary>
    public static WordsGameHandler main = null;
    public NodeRoom cRoom;
    public GameObject playersParent;
    public uint myId;

    private List<int> ClothesRoomUpdate = new List<int>();

    public Dictionary<uint, GameObject> players = new Dictionary<uint, GameObject>();

    void Awake()
    {
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing = this.gameObject;
        ServerManager.currentPlace = "game_words";
        main = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        setupCurrencies();
        setupOutfit();
        // The player's x position is scaled by 100 and floored to an int, so x = 1.234 sends 123
        // and x = -0.5 sends -50.
        NodeIOClient.server.JoinPublicShop(ServerManager.currentShop, (int)Mathf.Floor(Player.transform.position.x * 100f), onJoinedShop);
    }

    public void handleJoinedRoom(NodeRoom room)
    {
        // Only a room whose type matches the current shop is kept; other joins leave cRoom
        // unchanged.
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
        switch (type)
        {
            case "pm":
                break;
        }
    }

    void onJoinedShop(NodeRoom room)
    {
        cRoom = room;
        Debug.Log("joined room : " + room.type);
        // From here on, room messages go to onRoomMsg, which only logs their type.
        room.MsgHandler = onRoomMsg;
    }

    void onRoomMsg(Message msg)
    {
        string type = msg.GetString();
        Debug.Log("got room msg xd : " + type);
        switch (type)
        {
            case "idk":
                break;
        }
    }

    public void askLeave()
    {
        if (cRoom != null && cRoom.inside)
            cRoom.leave();
    }

    public void sendChatMsg(string txt)
    {
        // Passes 100 plus the text length to createMsg, so "hi" gives 102, then writes the "c" tag
        // before the text; cRoom must already be set by a join.
        cRoom.createMsg((uint)(100 + txt.Length)).SetString("c").SetString(txt).Send();
    }

    public void setupCurrencies()
    {
        coins.Set(NodeIOClient.db["coins"], true);
        treats.Set(NodeIOClient.db["treats"], true);
        level.Set(NodeIOClient.db["xp"], true);
    }

    public void setupOutfit()
    {
        Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.clothes);
    }

    /// <summary>
    /// Rewinds the read index to 0 so the type byte is read from the start even if the message was
    /// read before; only Session messages are passed on.
    /// </summary>
    public void handleMessage(Message msg) { msg.index = 0; Debug.Log("msg " + msg); byte type = msg.GetByte(); switch (type) { case (byte)MsgType.Level: { break; } case (byte)MsgType.Session: { HandleSessionMsg(msg); break; } } }

    private void HandleRoomMsg(Message msg) { var rid = msg.GetShort(); string type = msg.GetString(); Debug.Log("rid " + rid + " type " + type); switch (type) { } }
    private void HandleSessionMsg(Message msg)
    {
        string type = msg.GetString();
        Debug.Log("type " + type);
        switch (type)
        {
            case "a":

                // Arguments are evaluated left to right, so the first string read becomes Alert's
                // first argument.
                MainFunctions.Alert(msg.GetString(), msg.GetString());
                break;

            case "uxp":
                {
                    level.updateAmount(msg.GetInt());
                    break;
                }

            case "upc":
                {
                    coins.GetComponent<CurrencyFunctions>().updateAmount(msg.GetInt());
                    break;
                }

            case "upt":
                {
                    treats.GetComponent<CurrencyFunctions>().updateAmount(msg.GetInt());
                    break;
                }

            default:
                {
                    Debug.Log("unkown msg : " + type);
                    break;
                }
        }
    }


    // Update is called once per frame
    void Update()
    {

    }


}
