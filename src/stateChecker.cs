using UnityEngine;
using UnityEngine.UI;
using WebSocketSharp;

/// <summary>
/// Shows load state from socket messages.
/// </summary>
public class stateChecker : MonoBehaviour
{
    string text = "";
    bool addedhandler = false;
    public Text txt;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void Socket_OnMessage(object sender, MessageEventArgs e)
    {
        // Reading starts at index 1, skipping the first byte. Only "cn" is handled.
        Message msg = new Message(e.RawData);
        msg.index = 1;
        string act = msg.GetString();
        if (act == "cn")
        {
            
            Debug.Log("hi");
            text = "loading database";
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
