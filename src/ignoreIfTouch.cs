/*
 * When two of these trigger objects on the same layer overlap, collisions between all colliders on
 * their two parent objects are turned off. They are turned back on when the triggers separate.
 */
using UnityEngine;

public class ignoreIfTouch : MonoBehaviour {
    public GameObject parent;
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
    void OnTriggerEnter2D(Collider2D collision) {
        // Both objects receive the callback. Only the one with the greater or equal instance id
        // acts, so each pair is handled once.
        if (gameObject.layer == collision.gameObject.layer && gameObject.GetInstanceID() >= collision.gameObject.GetInstanceID()) {
            Debug.Log(gameObject.name + " ignored " + collision.name);
            Collider2D[] a = parent.GetComponents<Collider2D>();
            // The other object must also carry ignoreIfTouch with parent set.
            Collider2D[] b = collision.gameObject.GetComponent<ignoreIfTouch>().parent.GetComponents<Collider2D>();
            foreach (Collider2D col in a) {
                foreach (Collider2D col2 in b) {
                    // Runs for every collider pair; for example, 2 colliders against 3 makes 6
                    // calls.
                    Physics2D.IgnoreCollision(col, col2, true);
                }
            }
        }

    }

    void OnTriggerExit2D(Collider2D collision) {
        if (gameObject.layer == collision.gameObject.layer && gameObject.GetInstanceID() >= collision.gameObject.GetInstanceID()) {
            Collider2D[] a = parent.GetComponents<Collider2D>();
            Collider2D[] b = collision.gameObject.GetComponent<ignoreIfTouch>().parent.GetComponents<Collider2D>();
            foreach (Collider2D col in a) {
                foreach (Collider2D col2 in b) {
                    Physics2D.IgnoreCollision(col, col2, false);
                }
            }
        }
    }
}
