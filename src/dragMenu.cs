/*
 * Drags the parent of this object with the pointer, so a handle child moves a whole panel.
 * OnPointerDown captures the gap between parent and pointer, Update applies that gap each frame
 * while dragging, and OnPointerUp stops the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class dragMenu : EventTrigger
{
    private bool dragging;

    private Vector3 offset;

    public void Update()
    {
        if (dragging)
        {
            this.transform.parent.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, this.transform.parent.position.z) + offset;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // The offset is captured only when no drag is running, so a repeated press does not shift
        // the panel.
        if(!dragging)
            offset = this.gameObject.transform.parent.position - new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, this.gameObject.transform.parent.position.z);
        dragging = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        dragging = false;
    }
}
