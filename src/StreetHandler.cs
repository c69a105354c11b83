/*
 * Registers its GameObject as the ServerManager's thing and dresses Player from
 * NodeIOClient.clothes at Start. The message and room callbacks do nothing beyond reading the
 * message type string.
 */
using UnityEngine;

public class StreetHandler : MonoBehaviour, msgHandler<Message>
{
    public GameObject Player;
    public void Start()
    {
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing = this.gameObject;
        Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.clothes);
    }
    public void handleMessage(Message msg)
    {
        string type = msg.GetString();
    }
    public void handleJoinedRoom(NodeRoom room)
    {

    }
    public void handleLeftRoom(NodeRoom room)
    {

    }
    public void handleRoomMessage(NodeRoom room, Message msg)
    {

    }
    void Update()
    {

    }
}
