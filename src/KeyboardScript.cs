/*
 * Drives an on-screen keyboard of 28 character keys. Each key registers itself through addKey, and
 * once all 28 have arrived they are sorted into reading order and labelled from one of two
 * 28-character layouts. The shift and number buttons toggle a flag and relabel every key. Shift
 * starts on and is released by any key press, so only the next character comes out capitalised.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class KeyboardScript : MonoBehaviour
{
    List<KeyScript> keys = new List<KeyScript>();
    public static KeyboardScript main;
    public KeyboardInputScript inp;
    /// <summary>
    /// Each layout has exactly 28 characters, one per key index after sorting; assignKeys reads
    /// layout[i] for key i, so the layout lengths must match the key count.
    /// </summary>
    string layout1 = "qwertyuiopasdfghjklzxcvbnm,.";
    string layout2 = "0123456789$:!;%$£|[]@{}_-&()";
    /// <summary>
    /// Shift starts held, so the first character typed is uppercase.
    /// </summary>
    bool shiftDown = true;
    bool numDown = false;

    void Start()
    {
        main = this;
    }

    void shiftClicked()
    {
        Debug.Log("shift clicked");
        shiftDown = !shiftDown;
        assignKeys();
    }
    void numClicked()
    {
        Debug.Log("numDown clicked");
        numDown = !numDown;
        assignKeys();
    }

    void spaceClicked()
    {
        inp.writeChar(" ");
    }

    void delClicked()
    {

    }


    /// <summary>
    /// A key press clears a held shift and relabels the keys in lowercase, giving one-shot
    /// capitalisation.
    /// </summary>
    public void clickedKey(string a)
    {
        if (shiftDown)
        {
            shiftDown = !shiftDown;
            assignKeys();
        }
    }
    public void addKey(KeyScript key)
    {
        keys.Add(key);
        // Sorting, labelling and button wiring happen only when the count reaches exactly 28, so
        // they run once.
        if (keys.Count == 28)
        {
            // Keys whose floored y values differ are ordered top row first, because the higher y
            // returns -1. Keys in the same floored row are ordered left to right by x. For
            // example, y 3.7 and 3.2 both floor to 3, so those two keys are ordered by x.
            keys.Sort((KeyScript left, KeyScript right) => {

                if (Mathf.Floor(left.transform.position.y) != Mathf.Floor(right.transform.position.y))
                {
                    if (left.transform.position.y < right.transform.position.y)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if (left.transform.position.x > right.transform.position.x)
                    {
                        return 1;
                    }
                    else if (left.transform.position.x < right.transform.position.x)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }


            });
            assignKeys();
            // The buttons are found by child name, so ShiftBtn and numBtn must sit directly under
            // this object.
            GameObject shift_btn = transform.Find("ShiftBtn").gameObject;

            shift_btn.GetComponent<Button>().onClick.AddListener(shiftClicked);

            GameObject num_btn = transform.Find("numBtn").gameObject;

            num_btn.GetComponent<Button>().onClick.AddListener(numClicked);
        }

        Debug.Log("count = " + keys.Count);
    }

    void assignKeys()
    {
        string layout = layout1;
        if (numDown)
        {
            layout=layout2;
        }
        for (int i = 0; i < keys.Count; i++)
        {

            // The case follows shiftDown; on the number layout, ToUpper and ToLower leave digits
            // and most symbols unchanged.
            keys[i].GetComponentInChildren<Text>().text = shiftDown ? layout[i].ToString().ToUpper() : layout[i].ToString().ToLower();
        }
    }
    void Update()
    {

    }
}
