using UnityEngine;

public class waterDrop : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponentInChildren<Animator>().Play("waterdropping");
    }

    /// <summary>
    /// Any collision switches from the falling animation to the splash.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        GetComponentInChildren<Animator>().Play("waterdrop");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
