/*
 * While the pointer is held on this element, each frame sends the world x under the mouse to the
 * main menu player's PetHome.goTo, so the pet follows horizontally.
 */
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.EventSystems;


public class movePlayerOnClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool hold = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void OnPointerDown(PointerEventData p)
    {
        hold = true;
    }

    public void OnPointerUp(PointerEventData p)
    {
        hold = false;
    }

    void Update()
    {
        if (hold)
        {
            // ScreenToWorldPoint turns pixel coordinates into world units using the main camera,
            // and only x is passed on.
            mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().goTo(Camera.main.ScreenToWorldPoint(Input.mousePosition).x);
        }
    }
}
