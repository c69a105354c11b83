/*
 * Trips the player once, on the first trigger contact, and plays the hurdle hit animation. After
 * DestroyIt it fades out its sprite and destroys itself.
 */
using UnityEngine;

public class hurdleObstacle : MonoBehaviour {
    /// <summary>
    /// Passed to Fell; the number of seconds before the player gets back up.
    /// </summary>
    float tillbackup = 2f;
    public bool used;
    bool destroying;
    SpriteRenderer ren;
    public GameObject obs;
    // Start is called before the first frame update
    void Start() {
        ren = obs.GetComponent<SpriteRenderer>();
    }

    void OnTriggerEnter2D(Collider2D other) {
        // used makes every later contact do nothing.
        if (used == false) {
            used = true;
            PlayerScript.player.GetComponent<PlayerScript>().Fell(tillbackup);
            obs.GetComponent<Animator>().Play("hurdlehit");
        }
    }

    void DestroyIt() {
        destroying = true;
    }

    // Update is called once per frame
    void Update() {
        if (destroying) {
            if (ren.color.a > 0) {
                // Alpha drops by 0.01 per frame, so a fully opaque sprite takes about 100 frames
                // to fade; the time depends on frame rate.
                ren.color = new Color(ren.color.r, ren.color.g, ren.color.b, ren.color.a - 0.01f);
            }
            else {
                Destroy(gameObject);
            }
        }
    }
}
