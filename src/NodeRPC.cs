/*
 * Holds the callback for one pending remote call. The callback attached last decides whether the
 * reply is read as an int or a string.
 */
using System;
public class NodeRPC
{
    public Action<string> stringCallback;
    public Action<int> intCallback;

    public string type = "string";

    public NodeRPC() { }

    public void onString(Action<string> cb)
    {
        stringCallback = cb;
        type = "string";
    }

    public void onInt(Action<int> cb)
    {
        intCallback = cb;
        type = "int";
    }

    /// <summary>
    /// Reads from the reply's current cursor, which HandleSessionMsg leaves just after the call id.
    /// </summary>
    public void onResult(Message msg)
    {
        if (type == "int") intCallback(msg.GetInt());
        else if (type == "string") stringCallback(msg.GetString());
    }
}
