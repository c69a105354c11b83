/*
 * Resizes a room's walls and roofs to a given width.
 */
using UnityEngine;

public class wallsScript : MonoBehaviour
{
    public GameObject wall1;
    public GameObject wall2;
    public GameObject roof;
    public GameObject wall3;
    public GameObject wall4;
    public GameObject roof2;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Both roof colliders take the full length and each wall pair sits at minus and plus half of
    /// it, keeping y and z, so length 10 gives roofs 10 wide and walls at x = -5 and 5.
    /// </summary>
    public void SetUp(float length)
    {
        Debug.Log("setting up " + length);
        roof.GetComponent<BoxCollider2D>().size = new Vector2(length, roof.GetComponent<BoxCollider2D>().size.y);
        wall1.transform.position = new Vector3(-length * 0.5f, wall1.transform.position.y , wall1.transform.position.z);
        wall2.transform.position = new Vector3(length * 0.5f, wall2.transform.position.y, wall2.transform.position.z);
        roof2.GetComponent<BoxCollider2D>().size = new Vector2(length, roof2.GetComponent<BoxCollider2D>().size.y);
        wall3.transform.position = new Vector3(-length * 0.5f, wall3.transform.position.y, wall3.transform.position.z);
        wall4.transform.position = new Vector3(length * 0.5f, wall4.transform.position.y, wall4.transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
