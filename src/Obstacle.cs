/*
 * Makes the player fall and knocks the obstacle away when a trigger collider enters it; a call to
 * mousedown knocks it away without the fall. Either path runs only once, because used is set
 * first. The knock-away plays the hit animation, switches the body to dynamic physics and applies
 * a random upward force and spin. DestroyIt starts a per-frame fade.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public bool used = false;


    private float tillbackup = 2f;
    private bool destroying = false;
    private SpriteRenderer ren;

    public GameObject obs;
    // Start is called before the first frame update
    void Start(){
        ren = obs.GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if(!used){
        used = true;
        PlayerScript.player.GetComponent<PlayerScript>().Fell(tillbackup);
        obs.GetComponent<Animator>().Play("bananahit");
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GetComponent<Rigidbody2D>().AddForce(new Vector2(-2f,Random.Range(300,400)));
        GetComponent<Rigidbody2D>().AddTorque(Random.Range(300,600));
        }
    }

    public void mousedown(){
        if(!used){
            used = true;
            obs.GetComponent<Animator>().Play("bananahit");
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            GetComponent<Rigidbody2D>().AddForce(new Vector2(-2f,Random.Range(300,400)));
            GetComponent<Rigidbody2D>().AddTorque(Random.Range(300,600));
        }
    }

    private void DestroyIt(){
        destroying = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(destroying){
            if(ren.color.a > 0){
                // The alpha drops by 0.01 each frame, so a fully opaque sprite takes about 100
                // frames to vanish, and the fade speed depends on the frame rate.
                ren.color = new Color(ren.color.r, ren.color.g, ren.color.b, ren.color.a - 0.01f);
            }else{
                Destroy(gameObject);
            }
        }
    }
}
