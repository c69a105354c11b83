using UnityEngine;
using UnityEngine.UI;

public class KeyScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Registers with the enclosing keyboard; once 28 keys have registered, the keyboard sorts
        // them and assigns their labels.
        GetComponentInParent<KeyboardScript>().addKey(this);
        GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
        GetComponent<Button>().onClick.AddListener(clicked);
    }

    void clicked()
    {
        if (GetComponentInParent<KeyboardScript>().inp == null)
        {
            return;
        }
        // The key's current label is what gets typed, so the case set by the keyboard's shift
        // state is kept.
        GetComponentInParent<KeyboardScript>().inp.writeChar(GetComponentInChildren<Text>().text);
        GetComponentInParent<KeyboardScript>().clickedKey(GetComponentInChildren<Text>().text);


    }


    // Update is called once per frame
    void Update()
    {

    }
}
