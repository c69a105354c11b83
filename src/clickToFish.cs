/*
 * Turns a UI target into a fishing click spot. Each accepted click calls fishScript.Clicked,
 * spawns an effect and hides magicZone. After 0.4 seconds, showup enables clicks again and moves
 * the spot to a random local position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class clickToFish : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    bool canClick=true;
    public fishingScript fishScript;
    public GameObject magicZone;

    // Use this for initialization
    void Start()
    {
        showup();
    }

    public void OnPointerClick(PointerEventData p)
    {
        if (canClick)
        {
            // Blocks repeat clicks until the delayed showup runs.
            canClick = false;
            fishScript.Clicked();
            MainFunctions.spawnEffect("MagicBuffBlue", this.transform.position);
            magicZone.SetActive(false);
            Invoke("showup", 0.4f);
        }
    }
    void showup()
    {
        canClick = true;
        magicZone.SetActive(true);
        // x is a float in 40 to 300, and y is an integer from -50 to 79, because the integer
        // overload of Random.Range excludes its upper bound.
        gameObject.GetComponent<RectTransform>().localPosition = new Vector3(Random.Range(40f, 300f), Random.Range(-50, 80), 0);
    }

    public void OnPointerDown(PointerEventData p) { }

    public void OnPointerUp(PointerEventData p)
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
