using UnityEngine;

public class extraSpeed : MonoBehaviour
{
    /// <summary>
    /// While inside, speed is added only once and subtracted only once, so extraSpeed goes back to
    /// its earlier value even when several colliders overlap.
    /// </summary>
    bool active;
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!active)
        {
            active = true;
            PlayerScript.script.extraSpeed += speed;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (active)
        {
            active = false;
            PlayerScript.script.extraSpeed -= speed;
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
