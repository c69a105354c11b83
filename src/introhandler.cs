/*
 * A loading screen that registers as ServerManager's message receiver and shows connection
 * progress. It loads the Opening scene one second after "ldb" arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class introhandler : MonoBehaviour, msgHandler<Message> {
    public Text txt;
    public GameObject face, load, loadingmenu;
    // Start is called before the first frame update
    void Start() {
        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing = gameObject;
    }
    public void handleMessage(Message msg) {
        // The first string of a message is the command; commands other than "cn" and "ldb" are
        // ignored.
        string com = msg.GetString();
        switch (com) {
            case "cn":
                txt.text = "Loading data";
                break;

            case "ldb":
                txt.text = "Data loaded";
                // Invoked by name, so renaming nextScene breaks the scene change.
                Invoke("nextScene", 1f);
                break;
        }
    }

    public void handleJoinedRoom(NodeRoom room) {
    }

    public void handleLeftRoom(NodeRoom room) {
    }

    public void handleRoomMessage(NodeRoom room, Message msg) {
    }

    public void nextScene() {
        Library.LoadScene("Opening", true);
    }

    // Update is called once per frame
    void Update() {

    }
}
