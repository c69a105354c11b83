using UnityEngine;
using UnityEngine.UI;

public class HurdleHandler : MonoBehaviour, msgHandler<Message> {
    public GameObject Player;
    // Start is called before the first frame update
    void Start() {
        // Registers this object as the message handler with ServerManager.
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing = gameObject;
        Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.clothes);
    }
    /// <summary>
    /// Reads the command string but acts on no command.
    /// </summary>
    public void handleMessage(Message msg) {
        string com = msg.GetString();
    }

    public void handleJoinedRoom(NodeRoom room) {
    }

    public void handleLeftRoom(NodeRoom room) {
    }

    public void handleRoomMessage(NodeRoom room, Message msg) {
    }
    // Update is called once per frame
    void Update() {

    }
}
