/*
 * On click, asks the parent's roomsScript to highlight this room in mode 1, unless isEnabled is
 * false.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class roomButton : MonoBehaviour, IPointerClickHandler
{
    public bool isEnabled = true;
    public string roomId = "0";

    void Start()
    {
        
    }

    public void OnPointerClick(PointerEventData p){
        if(isEnabled){
            transform.parent.GetComponent<roomsScript>().selectRoom(roomId, gameObject, 1);
        }
    }

    void Update()
    {
        
    }
}
