/*
 * Runs a pad that the collider named "Player" can stand on. While the player is on it, a looping
 * DOTween sequence moves the symbol sprite through red, yellow, green and yellow, and each tween's
 * completion sets boostCharge to 2, 4, 7 and 4. A tap or click on the pad spends it once, if
 * PlayerScript allows, and passes the current charge to Boost. PlayerScript.script.onSpeedPads
 * goes up on entry and down on exit or use.
 */
using UnityEngine;
using DG.Tweening;

public class SpeedPad : MonoBehaviour
{
    /// <summary>
    /// True only while the player is inside the trigger and has not spent this pad; Update and
    /// OnTriggerExit2D both require it.
    /// </summary>
    private bool active = false;
    /// <summary>
    /// Set once and never cleared here, so each pad gives at most one boost.
    /// </summary>
    private bool used = false;

    public float speed = .2f;
    /// <summary>
    /// The starting value 5 is used only if the player taps before the first red tween completes,
    /// within speed seconds of entering.
    /// </summary>
    private float boostCharge = 5;
    /// <summary>
    /// Replaced on every playColors call, so Kill always targets the loop that is running now.
    /// </summary>
    private Sequence mySequence;
    public GameObject spriteSymbol;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log(other.name);
        if (other.name == "Player")
        {
            // Exit decrements only when active is true, and use clears active after its own
            // decrement, so the counter drops once per visit.
            active = true;
            PlayerScript.script.onSpeedPads += 1;
            playColors();
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "Player" && active)
        {
            active = false;
            PlayerScript.script.onSpeedPads -= 1;

            // Kill(false) stops without completing, so no pending OnComplete runs and boostCharge
            // keeps its last value. The sprite is then tweened back to cyan.
            mySequence.Kill(false);
            spriteSymbol.GetComponent<SpriteRenderer>().DOColor(new Color(0, 1, 1, 1), speed);
        }
    }
    void playColors()
    {
        // With speed 0.2, the first tween ends at 0.2 s (charge 2). Each later tween waits speed
        // and runs speed, giving charge 4 at 0.6 s, 7 at 1.0 s and 4 at 1.4 s, after which the
        // loop restarts.
        mySequence = DOTween.Sequence();
        mySequence.Append(spriteSymbol.GetComponent<SpriteRenderer>().DOColor(new Color(1, 0, 0, 1), speed).OnComplete(() => {
            boostCharge = 2f;
        }));
        mySequence.Append(spriteSymbol.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 0, 1), speed).SetDelay(speed).OnComplete(() => {
            boostCharge = 4;
        }));
        mySequence.Append(spriteSymbol.GetComponent<SpriteRenderer>().DOColor(new Color(0, 1, 0, 1), speed).SetDelay(speed).OnComplete(() => {
            boostCharge = 7;
        }));
        mySequence.Append(spriteSymbol.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 0, 1), speed).SetDelay(speed).OnComplete(() => {
            boostCharge = 4;
            // The loop restarts by building a fresh sequence from the last callback, not by
            // setting loops.
            playColors();
        }));
    }
    // Update is called once per frame
    void Update()
    {
        // touchCount is checked every frame a finger is down, while the mouse counts only on the
        // frame of the press.
        if(Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            if (!used && active)
            {
                if (PlayerScript.script.canUseSpeed())
                {
                    // used and active are cleared before Boost, so a touch held across frames
                    // cannot fire the boost a second time.
                    used = true;
                    active = false;
                    PlayerScript.script.onSpeedPads -= 1;

                    // The sequence is killed without the cyan tween, so the sprite keeps whatever
                    // colour it had reached.
                    mySequence.Kill(false);
                    PlayerScript.player.GetComponent<PlayerScript>().Boost(boostCharge);
                }
            }
        }
    }
}
