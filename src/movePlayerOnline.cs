/*
 * Moves the local player toward the held pointer each frame. When the current shop is online, it
 * also reports the target x to the shop room, at most once every half second. Whether the shop is
 * online is read once in Start from ServerManager's shop data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class movePlayerOnline : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public int serverInterval = 60;
    private bool hold = false;
    public float lastMouseX = 0;
    public int serverSend;
    public float lastSentPos;
    private float lastSentTime = 0f;

    private bool isOnline = false;

    // Start is called before the first frame update
    void Start()
    {
        isOnline = (bool)ServerManager.ShopsData[ServerManager.currentShop]["online"];
    }

    public void OnPointerDown(PointerEventData p)
    {
        hold = true;
    }

    public void OnPointerUp(PointerEventData p)
    {
        hold = false;
        // Recording the release position keeps a target even when the pointer moved between the
        // last frame and release.
        lastMouseX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
    }

    public void OnPointerClick(PointerEventData p)
    {
    }

    public void sendPosToServer()
    {
        serverSend = serverInterval;
        if (isOnline)
        {
            ShopHandler.main.cRoom.createMsg(10)
                                    .SetString("pm")
                                    .SetInt((int)Mathf.Floor(lastMouseX * 100))
                                    .Send();
            // Updated only when online, so offline the check in Update keeps passing and this runs
            // every half second without sending.
            lastSentPos = lastMouseX;
        }
    }

    void FixedUpdate()
    {
    }

    void Update()
    {
        if (hold)
        {
            lastMouseX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().goTo(lastMouseX);
        }

        // Sends only when the target changed, and no sooner than 0.5 s after the last attempt.
        if (lastSentPos != lastMouseX && Time.time >= lastSentTime + 0.5f)
        {
            lastSentTime = Time.time;
            sendPosToServer();
        }
    }
}
