using UnityEngine;

public class extraSpeed : MonoBehaviour
{
    /// <summary>
    /// Counts the player's colliders inside: speed is added when the first enters and subtracted
    /// when the last leaves, so extraSpeed goes back to its earlier value.
    /// </summary>
    int inside;
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "Player" && inside++ == 0)
        {
            PlayerScript.script.extraSpeed += speed;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "Player" && inside > 0 && --inside == 0)
        {
            PlayerScript.script.extraSpeed -= speed;
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
