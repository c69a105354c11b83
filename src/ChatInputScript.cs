using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sends the input field's text as a chat message when Return is pressed.
/// </summary>
public class ChatInputScript : MonoBehaviour
{
    InputField inp;
    bool isFocused;
    // Use this for initialization
    void Start()
    {
        inp = GetComponent<InputField>();

    }
    public void sendMsg()
    {
        ShopHandler.main.sendChatMsg(inp.text);
        inp.text = "";
    }
    // Update is called once per frame
    void Update()
    {
        // Uses last frame's focus state, because by the time Return is seen the field may already
        // have dropped focus.
        if (Input.GetKeyDown(KeyCode.Return)&&isFocused)
        {
            sendMsg();
        }
        // Updated after the check so that the previous frame's value is the one tested.
        isFocused = inp.isFocused;
    }
}
