/*
 * While a pointer is held on this UI element, slides another element's RectTransform sideways by
 * moveRate every physics step, optionally clamped. The upper bound is the element's starting local
 * x, captured in Start. The lower bound is worked out again from the element's current width on
 * each moving step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NavigateInventory : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool move = false;
    public GameObject objecttomove;
    public float moveRate = 0.1f;
    public bool limited = false;
    public float limitX;
    public float limitY;

    // Start is called before the first frame update
    void Start()
    {
        limitX = objecttomove.GetComponent<RectTransform>().localPosition.x;
    }

    public void updateLimitY()
    {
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

    /// <summary>
    /// Runs on the fixed timestep, so speed per second does not depend on frame rate. A negative
    /// moveRate moves left.
    /// </summary>
    void FixedUpdate()
    {
        if (move)
        {
            // 1200 minus the content width, capped at 0. A 1500-wide panel gives -300, and an
            // 800-wide panel gives 0, so narrow content cannot move left of 0.
            limitY = Mathf.Min(0, 1200 - objecttomove.GetComponent<RectTransform>().rect.width);

            if (limited)
            {
                // Clamp keeps x between limitY (lower) and limitX (upper). Only x changes; y and z
                // are copied back.
                objecttomove.GetComponent<RectTransform>().localPosition = new Vector3(Mathf.Clamp(objecttomove.GetComponent<RectTransform>().localPosition.x + moveRate, limitY, limitX),
                                                       objecttomove.GetComponent<RectTransform>().localPosition.y, objecttomove.GetComponent<RectTransform>().localPosition.z);
            }
            else
            {
                objecttomove.GetComponent<RectTransform>().localPosition = new Vector3(objecttomove.GetComponent<RectTransform>().localPosition.x + moveRate,
                                                       objecttomove.GetComponent<RectTransform>().localPosition.y, objecttomove.GetComponent<RectTransform>().localPosition.z);
            }
        }
    }
}
