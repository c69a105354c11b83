using UnityEngine;

/// <summary>
/// Has no behaviour; OnGUI and Update are empty.
/// </summary>
public class chatbubbleOnGui : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    void OnGUI()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
