/*
 * On pointer click, opens the popup in thing, and also thing2 when it is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class selectRoomButton : MonoBehaviour, IPointerClickHandler {

	public popupAnimationScript thing;
	public roomsScript thing2;

	void Start () {
	}

  public void OnPointerClick(PointerEventData p)
  {
    thing.Open();
    if(thing2 != null){
      thing2.Open();
    }
  }

  void Update () {
	}
}
