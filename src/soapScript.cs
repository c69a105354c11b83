/*
 * Lets the user hold a soap object against a pet. Pointer down and up mark it as held, and 2D
 * triggers with a collider named "hitbox" bind the soap to that hitbox's parent pet. While it is
 * held on the pet, Update starts bathing once (stopping PetHome movement, swapping mouth and eye
 * items, crossfading to "bath") and spawns water and bubble effects. FixedUpdate turns pointer
 * travel into power, which sets RubSpeed and builds totalPower, and every bath1bath2freq units
 * Update uses totalPower to choose between "bath" and "bath2". Release, destruction, or staying
 * off the pet longer than timeout restores the pet's idle look.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class soapScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler
{

    public float timeout = 2;
    private float random = 8;
    public float randomTop = 12;
    public float frequency = 0.5f;
    public float bath1bath2freq = 5;
    public float bubbleFreq = 0.5f;
    private bool active = false;
    public bool isHeld = false;
    private bool started = false;
    private bool working = false;
    /// <summary>
    /// Seconds spent off the bound pet while bathing is under way; it is compared with timeout.
    /// </summary>
    private float counter = 0;
    private GameObject player;
    private float bubbleCounter = 0;

    /// <summary>
    /// Threshold for the accumulated totalPower of one window; above it the pet switches to
    /// "bath2".
    /// </summary>
    private float bath2power = 60;
    private int currentBath = 1;

    // Use this for initialization
    void Start()
    {
        
    }
    public void OnPointerEnter(PointerEventData p)
    {
    }

    public void OnPointerDown(PointerEventData p)
    {
        // Recording the press position makes the first power sample measure only movement since
        // the press.
        mousepos = Input.mousePosition;
        isHeld = true;
    }
    public void OnDestroy()
    {
        // player is checked for null as well, because the pet may already be gone when the soap is
        // destroyed.
        if(playerSet && player != null)
        {
            player.GetComponentInChildren<Animator>().CrossFade("Idle", .2f);
            player.GetComponentInChildren<Animator>().Play("faceNormal");
            player.GetComponent<PetSetUp>().refreshOutfit();
        }
    }
    public void OnPointerUp(PointerEventData p)
    {
        // Release resets the bath state but keeps playerSet and player, so the next press on the
        // same pet starts bathing again through Update's start branch.
        isHeld = false;
        working = false;
        totalPower = 0;
        power = 0;
        bubbleCounter = 0;
        currentBath = 1;
        freqchecker = 0;
        numberofpows = 0;
        if (playerSet)
        {
            player.GetComponentInChildren<Animator>().CrossFade("Idle", .2f);
            player.GetComponentInChildren<Animator>().Play("faceNormal");
            player.GetComponent<PetSetUp>().refreshOutfit();
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "hitbox")
        {
            // Only the first hitbox binds. Other pets' hitboxes are ignored until the timeout in
            // Update clears the binding.
            if (!playerSet)
            {
                playerSet = true;
                active = true;
                counter = 0;
                player = other.transform.parent.gameObject;
            }
            else if(player == other.transform.parent.gameObject)
            {
                active = true;
                counter = 0;
            }
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "hitbox")
        {
            // Only leaving the bound pet clears active; exits from other hitboxes are ignored.
            if(player == other.transform.parent.gameObject)
            {
                active = false;
            }
        }
    }
    private Vector3 mousepos;
    private float power = 0;
    private int powertoSwitch = 0;
    private float freqchecker = 0;
    private float numberofpows = 0;
    private bool playerSet = false;
    private float totalPower = 0;
    private void FixedUpdate()
    {
        if (isHeld)
        {
            // Adds a fixed 0.05 per physics step, whatever the step length, so with frequency 0.5
            // a sample is taken after roughly ten steps.
            freqchecker += 0.05f;
            if (active && playerSet && working)
            {
                if (freqchecker > frequency)
                {
                    
                    // RubSpeed is 1 + power / 25 * 2, capped at 4. No movement gives 1, power 25
                    // gives 3, and power 37.5 or more gives 4.
                    player.GetComponentInChildren<Animator>().SetFloat("RubSpeed", Mathf.Min(1+((power / 25) *2), 4));
                    totalPower += power;
                    freqchecker = 0;
                    power = 0;
                    // numberofpows also gains Time.deltaTime in Update, so the bath window fills
                    // from both seconds and samples.
                    numberofpows++;
                }
                else
                {
                    // Pointer travel in pixels is divided by 10, so moving 100 pixels in a step
                    // adds 10 power.
                    power += ((Input.mousePosition - mousepos).magnitude / 10);
                    mousepos = Input.mousePosition;
                }
            }
        }
    }
    public float randomDown = 6;
    void Update()
    {
        if (isHeld)
        {
            if (playerSet && working)
            {
                numberofpows += Time.deltaTime;
                // With bath1bath2freq 5 and bath2power 60, each window compares its summed power
                // with 60 and crossfades only when the chosen bath differs from currentBath.
                if(numberofpows > bath1bath2freq)
                {
                    Debug.Log("comparing " + totalPower);
                    if (totalPower > bath2power)
                    {
                        if(currentBath != 2) { 
                        player.GetComponentInChildren<Animator>().CrossFade("bath2", .1f);
                            currentBath = 2;
                        }
                    }
                    else
                    {
                        if (currentBath != 1)
                        {
                            player.GetComponentInChildren<Animator>().CrossFade("bath", .1f);
                            currentBath = 1;
                        }
                    }
                    totalPower = 0;
                    numberofpows = 0;
                }
            }
            // Setting working to true makes this start branch run once per bathing session, until
            // release or timeout clears it.
            if (active && playerSet && !working)
            {
                working = true;
                random = Random.Range(randomDown, randomTop);
                player.GetComponent<PetHome>().moving = false;
                currentBath = 1;
                powertoSwitch = Random.Range(250, 400);
                // Plays a fixed animation state, sets the mouth and eye items, then crossfades
                // into "bath".
                player.GetComponentInChildren<Animator>().Play("orgasm");
                player.GetComponent<PetSetUp>().updateOutfit("mouth", "mouth18", false);
                player.GetComponent<PetSetUp>().updateOutfit("eye", "eyepain", false);
                player.GetComponentInChildren<Animator>().CrossFade("bath", .1f);
                random = Random.Range(randomDown, randomTop);
            }
            if (playerSet && working && active)
            {
                bubbleCounter += Time.deltaTime;
                // With bubbleFreq 0.5, this spawns one water drop and three bubble circles (full,
                // half and third scale) twice a second at the soap's x and y, each keeping its
                // prefab's own z.
                if(bubbleCounter > bubbleFreq)
                {
                    bubbleCounter = 0;
                    GameObject wtr = Instantiate(Library.LoadAsset("effects/waterdrop", typeof(GameObject))) as GameObject;
                    wtr.transform.position = new Vector3(transform.position.x, transform.position.y, wtr.transform.position.z);
                    GameObject bub = Instantiate(Library.LoadAsset("effects/bubblecircle", typeof(GameObject))) as GameObject;
                    bub.transform.position = new Vector3(transform.position.x, transform.position.y, bub.transform.position.z);

                    GameObject bub2 = Instantiate(Library.LoadAsset("effects/bubblecircle", typeof(GameObject))) as GameObject;
                    bub2.transform.localScale = bub2.transform.localScale / 2;
                    bub2.transform.position = new Vector3(transform.position.x, transform.position.y, bub2.transform.position.z);
                    GameObject bub3 = Instantiate(Library.LoadAsset("effects/bubblecircle", typeof(GameObject))) as GameObject;
                    bub3.transform.localScale = bub3.transform.localScale / 3;
                    bub3.transform.position = new Vector3(transform.position.x, transform.position.y, bub3.transform.position.z);
                }
            }
            if (!active && playerSet && working)
            {
                counter += Time.deltaTime;
                // After timeout seconds off the pet, the binding itself is dropped (playerSet
                // false, player null), unlike on release, so another pet can be bound.
                if(counter > timeout)
                {
                    counter = 0;
                    working = false;
                    totalPower = 0;
                    bubbleCounter = 0;
                    currentBath = 1;
                    freqchecker = 0;
                    numberofpows = 0;
                    playerSet = false;
                    player.GetComponentInChildren<Animator>().CrossFade("Idle", .2f);
                    player.GetComponentInChildren<Animator>().Play("faceNormal");
                    player.GetComponent<PetSetUp>().refreshOutfit();
                    player = null;
                }
            }
        }
    }

}
