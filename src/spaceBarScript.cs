/*
 * On click, writes a single space into the parent KeyboardScript's current input, and does nothing
 * when no input is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class spaceBarScript : MonoBehaviour
{

        // Use this for initialization
        void Start()
        {

        GetComponent<Button>().onClick.AddListener(clicked);
    }
    void clicked()
    {
        if (GetComponentInParent<KeyboardScript>().inp == null)
        {
            return;
        }
        GetComponentInParent<KeyboardScript>().inp.writeChar(" ");
    }
}
