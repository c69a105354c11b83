/*
 * While held, moves a world object's x by moveRate on each physics step. It clamps either to the
 * span the camera can cover inside the room or to the fixed limits. With neither limitCamera nor
 * limited set, holding does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class navigateButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    //move either right or left
    bool move = false;
    public GameObject objecttomove;
    public float moveRate = 0.1f;
    public bool limited = false;
    public float limitX;
    public float limitY;
    public bool limitCamera = false;

    // Start is called before the first frame update
    void Start()
    {
        // The starting x becomes the upper limit for the limited mode.
        limitX = objecttomove.transform.position.x;
    }

    public void OnPointerDown(PointerEventData p)
    {
        move = true;
    }

    public void OnPointerUp(PointerEventData p)
    {
        move = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        if (move)
        {
            if (limitCamera)
            {
                // Minus half the room length plus half the view width. With roomLength 30 and a
                // view 10 units wide this is -10, so x stays in [-10, 10] and the view never shows
                // past either room edge.
                float maxBound = -tileAndWallpaperSize.roomLength * 0.5f + Camera.main.orthographicSize * Camera.main.aspect;
                objecttomove.transform.position = new Vector3(Mathf.Clamp(objecttomove.transform.position.x + moveRate, maxBound, -maxBound),
                    objecttomove.transform.position.y, objecttomove.transform.position.z);
            }
            else if (limited)
            {
                // limitY is the lower bound and limitX the upper.
                objecttomove.transform.position = new Vector3(Mathf.Clamp(objecttomove.transform.position.x + moveRate, limitY, limitX),
                                                       objecttomove.transform.position.y, objecttomove.transform.position.z);
            }
        }
    }
}
