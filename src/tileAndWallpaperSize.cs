/*
 * Stretches every child BoxCollider2D and the first child SpriteRenderer along x to a room length,
 * keeping their heights. The static roomLength is shared by all instances, so the latest setLength
 * call decides the width that instances starting afterwards use.
 */
using UnityEngine;

public class tileAndWallpaperSize : MonoBehaviour
{
    public static float roomLength=40f;
    public float length = 40f;
    // Start is called before the first frame update
    void Start()
    {
        // Start reads the shared static value, not this instance's length field.
        foreach (BoxCollider2D b in this.GetComponentsInChildren<BoxCollider2D>()) {
            b.size = new Vector2(roomLength, b.size.y);
        }
        this.GetComponentInChildren<SpriteRenderer>().size = new Vector2(roomLength, this.GetComponentInChildren<SpriteRenderer>().size.y);
    }

    public void setLength(float l) {
        length = l;
        foreach (BoxCollider2D b in this.GetComponentsInChildren<BoxCollider2D>())
        {
            b.size = new Vector2(length, b.size.y);
        }
        this.GetComponentInChildren<SpriteRenderer>().size = new Vector2(length, this.GetComponentInChildren<SpriteRenderer>().size.y);
        // Written after resizing, so later-starting instances pick up this length.
        roomLength = length;
        Debug.Log(this.gameObject.name + " length is "+l);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
