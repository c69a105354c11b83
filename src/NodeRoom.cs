/*
 * Client-side handle for a joined server room. It builds messages addressed to the room, sends one
 * leave request, and runs leaveHandler when NodeIOClient reports the server's confirmation.
 */
using System;
using UnityEngine;

public class NodeRoom
{
    public NodeIOClient client;
    public string name;
    public short id;
    public string type;
    public Action<Message> MsgHandler;
    public Action leaveHandler;

    private bool leaving = false;
    public bool inside = true;

    public NodeRoom(NodeIOClient c, string t, string n, short i)
    {
        id = i;
        type = t;
        name = n;
        client = c;
    }

    public Message createMsg(UInt32 size)
    {
        // The 3 extra bytes hold the header and the 2-byte room id. index = 0 puts the header at
        // position 0, so the payload starts at 3.
        var msg = (new Message(3 + size));
        msg.index = 0;
        msg.setByte(Message.HEADER_ROOM).SetShort(id);
        return msg;
    }

    public void leave()
    {
        // Repeated calls send only one "lr" request; the flag is never cleared.
        if (leaving) return;
        leaving = true;
        Message.Session(10)
          .SetString("lr")
          .SetShort(id)
          .Send();
    }

    public void left()
    {
        Debug.Log("left room rip tbh imo ngl");
        if (leaveHandler != null) leaveHandler();
    }
}
