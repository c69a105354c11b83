/*
 * Wires its button to remove the last character of the keyboard's target field, and does nothing
 * while no target is set.
 */
using UnityEngine;
using UnityEngine.UI;
public class keyDelScript : MonoBehaviour
{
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
        GetComponentInParent<KeyboardScript>().inp.delChar();
    }

    void Update()
    {

    }
}
