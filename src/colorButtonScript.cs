/*
 * On click, passes its color index and its own object to the parent's FurColor.setColor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class colorButtonScript : MonoBehaviour, IPointerClickHandler
{
    public int color;
    // Use this for initialization
    void Start()
    {
    }

    public void OnPointerClick(PointerEventData p)
    {
        transform.parent.GetComponent<FurColor>().setColor(color,this.gameObject);
    }
    void Update()
    {

    }
}
