/*
 * Client for a game server over a WebSocket. The constructor makes itself the shared server
 * instance, creates the socket and wires its events; Connect must then be called. On open, a
 * handshake carrying the login token is sent. Incoming binary frames are wrapped in Message and
 * routed by their first byte. Session traffic updates the JSON player data in db, completes
 * pending RPCs and tracks rooms joined and left; room traffic is queued with its room. RemoteCall
 * returns a NodeRPC that completes when a reply with the same call id arrives.
 */
using System;
using System.Collections.Generic;
using HybridWebSocket;
using SimpleJSON;
using UnityEngine;

public class NodeIOClient
{
    public static WebSocket Socket;
    public static JSONNode db;
    public static JSONNode fdb;
    public static JSONNode clothes;
    /// <summary>
    /// Joins Unix seconds with a random number from 0 to 99998, unpadded, so seconds 1000 and
    /// random 42 give "100042". If db["inv"] already has that key it tries again recursively, so db
    /// must be loaded before this is called.
    /// </summary>
    public static string getitemId()
    {
        string part1 = Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds / 1000).ToString();
        string part2 = (UnityEngine.Random.Range(0, 99999)).ToString();

        string full = part1 + part2;

        if (db["inv"][full] != null) return getitemId();

        return full;
    }

    private string ServerIP = "";
    public static NodeIOClient server = null;
    /// <summary>
    /// Every session message is added here after handling, with its cursor reset to 1 so other code
    /// can read it from the start of the payload. This class never empties the list.
    /// </summary>
    public List<Message> messages = new List<Message>();
    /// <summary>
    /// Room messages are queued with their room rather than handled in the socket callback. Each
    /// one's cursor is left just after the room id.
    /// </summary>
    public List<KeyValuePair<Message, NodeRoom>> roomMessages = new List<KeyValuePair<Message, NodeRoom>>();
    private string loginToken = "nothing much wbu";
    /// <summary>
    /// Rooms keyed by the server's short room id; static, so shared across instances.
    /// </summary>
    public static Dictionary<short, NodeRoom> rooms = new Dictionary<short, NodeRoom>();
    public static Dictionary<int, NodeRPC> RPCs = new Dictionary<int, NodeRPC>();
    /// <summary>
    /// Keys are "type_id" for JoinRoom and CreateJoinRoom, or the type alone for JoinPublicShop.
    /// They are matched against the type and name in the jedr reply.
    /// </summary>
    public Dictionary<string, Action<NodeRoom>> joinRoomHandlers = new Dictionary<string, Action<NodeRoom>>();

    public NodeIOClient(string ip)
    {
        server = this;
        ServerIP = ip;
        Socket = WebSocketFactory.CreateInstance(ServerIP);
        AddHandlers();
    }

    public static NodeRPC RemoteCall(string fname, params object[] args)
    {
        // A random call id from 9 to 999999998 is sent with the request and keys the reply in
        // RPCs.
        var cid = UnityEngine.Random.Range(9, 999999999);
        // Payload: the "rpc" command, the call id and the function name, then the arguments, all
        // within 1000 bytes after the header.
        var msg = Message.Session(1000)
            .SetString("rpc")
            .SetInt(cid)
            .SetString(fname);

        Debug.Log("sending rpc");

        foreach (var arg in args)
        {
            Debug.Log("param");

            // Only string and int arguments are written. Any other type is skipped without writing
            // anything, so the server receives fewer parameters.
            switch (arg)
            {
                case string v:
                    msg.SetString(v);
                    Debug.Log("is string");
                    break;
                case int v:
                    msg.SetInt(v);
                    Debug.Log("is int");
                    break;
            }
        }

        msg.Send();

        var rpc = new NodeRPC();
        // The caller has to attach onString or onInt to the returned object before the reply
        // arrives, because onResult calls the callback directly.
        RPCs[cid] = rpc;
        return rpc;
    }

    private void AddHandlers()
    {
        Socket.OnOpen += Socket_OnOpen;
        Socket.OnClose += Socket_OnClose;
        Socket.OnError += Socket_OnError;
        Socket.OnMessage += Socket_OnMessage;
    }

    private void Socket_OnMessage(byte[] data)
    {
        var msg = new Message(data);
        Debug.Log("msg" + msg);

        // Set to 0 because the header sits at position 0, while the Message constructor starts at
        // 1.
        msg.index = 0;
        switch (msg.GetByte())
        {
            // Session and service headers are both handled as session messages.
            case (byte)MsgType.Session:
                HandleSessionMsg(msg);
                break;
            case (byte)MsgType.Room:
                HandleRoomMsg(msg);
                break;
            case (byte)MsgType.Service:
                HandleSessionMsg(msg);
                break;
        }
    }

    public void JoinRoom(string id, string type, Action<NodeRoom> handler)
    {
        // The handler is stored before sending so the jedr reply can find it.
        joinRoomHandlers[type + "_" + id] = handler;
        // The header plus three strings with their 2-byte prefixes must fit in 80 bytes.
        Message msg = new Message(80);
        msg.bytes[0] = Message.HEADER_SESSION;
        msg.SetString("jr").SetString(type).SetString(id);
        Socket.Send(msg.GetBuffer());
    }

    public void CreateJoinRoom(string id, string type, Action<NodeRoom> handler)
    {
        joinRoomHandlers[type + "_" + id] = handler;
        Message msg = new Message(80);
        msg.bytes[0] = Message.HEADER_SESSION;
        msg.SetString("cjr").SetString(type).SetString(id);
        Socket.Send(msg.GetBuffer());
    }

    public void JoinPublicShop(string type, int pos, Action<NodeRoom> handler)
    {
        Message msg = new Message(100);
        msg.bytes[0] = Message.HEADER_SESSION;
        // "es" is followed by the shop type and an int position. The handler is keyed by type
        // alone because the reply's name is not known in advance.
        msg.SetString("es").SetString(type).SetInt(pos);
        Socket.Send(msg.GetBuffer());
        joinRoomHandlers[type] = handler;
    }

    private void HandleRoomMsg(Message msg)
    {
        // The 2-byte room id follows the header directly.
        var roomID = msg.GetShort();

        if (rooms.ContainsKey(roomID))
        {
            var r = rooms[roomID];
            roomMessages.Add(new KeyValuePair<Message, NodeRoom>(msg, r));
        }
    }

    public static void Send(Message msg)
    {
        Socket.Send(msg.GetBuffer());
    }

    public Action<NodeRoom> joinedRoomHandler;
    public Action<string> disconnectedHandler;
    public Action<NodeRoom> leftRoomHandler;

    private void HandleSessionMsg(Message msg)
    {
        switch (msg.GetString())
        {
            case "rpc":
                var cid = msg.GetInt();
                Debug.Log("got rpc : " + cid);
                if (RPCs.ContainsKey(cid))
                {
                    // The reply's cursor is just after the call id, so NodeRPC reads the result
                    // next. Removing the entry means each id is answered once.
                    RPCs[cid].onResult(msg);
                    RPCs.Remove(cid);
                }

                break;

            case "ldb":
                // Replaces the whole player database and resets clothes to an empty object.
                db = JSON.Parse(msg.GetLongString());
                clothes = new JSONObject();
                break;

            case "addItem":
                {
                    var Id = msg.GetString();

                    db["inv"][Id] = JSON.Parse(msg.GetString());
                    break;
                }

            case "addItems":
                foreach (var item in JSON.Parse(msg.GetString()))
                {
                    db["inv"][item.Key] = item.Value;
                }
                break;

            case "addItemsD":
                foreach (var item in JSON.Parse(msg.GetString()))
                {
                    db["inv"][item.Key] = item.Value;
                }
                break;

            case "upData":
                foreach (var item in JSON.Parse(msg.GetString()))
                {
                    // Overwrites only the data field of each listed inventory item.
                    db["inv"][item.Key]["data"] = item.Value;
                }
                break;

            case "RemItems":
                foreach (var item in JSON.Parse(msg.GetString()))
                {
                    Debug.Log("wait nvm " + (string)item.Value);
                    // Array values are item ids, cast to strings to remove them as keys.
                    db["inv"].Remove((string)item.Value);
                }
                break;

            case "uxp":
                db["xp"] = msg.GetInt();
                break;

            case "upc":
                db["coins"] = msg.GetInt();
                break;

            case "ainv":
                db["invitesReceived"][msg.GetString()] = true;
                break;

            case "afrd":
                {
                    var fid = msg.GetString();
                    db["friends"][fid] = true;
                    // A new friend clears any pending invite in either direction.
                    if (db["invitesSent"][fid] != null) db["invitesSent"].Remove(fid);
                    if (db["invitesReceived"][fid] != null) db["invitesReceived"].Remove(fid);
                    break;
                }

            case "upt":
                db["treats"] = msg.GetInt();
                break;

            case "c":
                db["outfit"]["color"] = msg.GetInt();
                break;

            case "o":
                // C# evaluates arguments left to right, so the first string is the outfit slot and
                // the second its value.
                db["outfit"][msg.GetString()] = msg.GetString();
                break;

            case "jedr":
                Debug.Log("joined room xdxd");

                // Reads type, name, then the short id, in the NodeRoom constructor's parameter
                // order.
                var room = new NodeRoom(this, msg.GetString(), msg.GetString(), msg.GetShort());
                rooms[room.id] = room;

                Debug.Log("details : " + room.id + " & " + room.type + " & " + room.name);

                // A handler keyed "type_name" wins; otherwise the type-only key used for shops is
                // tried. Either is removed after it runs, so it fires once.
                if (joinRoomHandlers.ContainsKey(room.type + "_" + room.name))
                {
                    joinRoomHandlers[room.type + "_" + room.name](room);
                    joinRoomHandlers.Remove(room.type + "_" + room.name);
                }
                else if (joinRoomHandlers.ContainsKey(room.type))
                {
                    joinRoomHandlers[room.type](room);
                    joinRoomHandlers.Remove(room.type);
                }
                else
                {
                    Debug.Log("wtf : " + room.type);
                }
                // The general join handler runs for every joined room, on top of any specific
                // handler.
                if (joinedRoomHandler != null) joinedRoomHandler(room);

                break;

            case "ledr":
                Debug.Log("left room xdxd");
                // The type string is read only to move the cursor on to the room id.
                var t = msg.GetString();
                // The dictionary indexer throws if the id is not among the known rooms.
                var rm = rooms[msg.GetShort()];
                if (leftRoomHandler != null) leftRoomHandler(rm);
                rm.left();
                rooms.Remove(rm.id);
                break;
        }

        // Reset to 1 so whoever reads the queued message starts after the header.
        msg.index = 1;
        messages.Add(msg);
    }

    private void Socket_OnError(string str)
    {
        Debug.Log("hell yeah error babyyy");
        Debug.Log(str);
    }

    private void Socket_OnOpen()
    {
        Debug.Log("wtf niggah it works");
        Message msg = new Message(100);
        // The handshake carries the stored login token and a fixed second string.
        msg.bytes[0] = Message.HEADER_HANDSHAKE;
        msg.SetString(loginToken).SetString("NewComer");
        Socket.Send(msg.GetBuffer());
        // ServerManager is told of the connection only after the handshake has been sent.
        ServerManager.root.onConnected();
    }

    private void Socket_OnClose(WebSocketCloseCode closeCode)
    {
        Debug.Log("server Stopped " + closeCode.ToString());
        // Called without a null check, so disconnectedHandler must be set before any close
        // happens.
        disconnectedHandler(closeCode.ToString());
    }

    public void Connect(string token)
    {
        // Stored before connecting because Socket_OnOpen reads it for the handshake.
        loginToken = token;
        Socket.Connect();
        Debug.Log("connecting bruh");
    }
}
