/*
 * Tracks which input field the on-screen keyboard writes into. Selecting a field makes it the
 * static current target, and while it stays selected its caret position is copied into caretPos.
 * writeChar and delChar always edit the end of the text rather than the caret position, and they
 * move caretPos by the same amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KeyboardInputScript : MonoBehaviour, ISelectHandler, IDeselectHandler, IUpdateSelectedHandler
{
    public static KeyboardInputScript current;
    private InputField inp;
    public int caretPos;
    void Start()
    {
        inp = GetComponent<InputField>();
    }

    public void OnDeselect(BaseEventData eventData)
    {
    }
    public void OnUpdateSelected(BaseEventData eventData)
    {
        caretPos = inp.caretPosition;
    }

    public void OnSelect(BaseEventData data)
    {
        current = this;
    }

    public void writeChar(string str)
    {

        int last = inp.text.Length;
        inp.text = inp.text.Insert(last, str);
        // caretPos moves forward by the inserted length, so writing "ab" adds 2 even though the
        // caret itself is not consulted.
        caretPos += str.Length;
    }

    public void delChar()
    {
        // last is computed before the length check, so on empty text it is -1 but never reaches
        // Remove.
        int last = inp.text.Length - 1;
        if(inp.text.Length>0)
        {

            inp.text = inp.text.Remove(last, 1);
            caretPos -= 1;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
