using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Implements the pointer handlers so the object still catches pointer events.
/// </summary>
public class newTabBtn : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    // Start is called before the first frame update
    void Start()
    {
    }

    public void OnPointerClick(PointerEventData p)
    {
    }

    public void OnPointerDown(PointerEventData p)
    {
    }

    public void OnPointerUp(PointerEventData p)
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
