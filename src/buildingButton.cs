/*
 * On click, opens the popup with this sprite and target scene. If shopName is set, it also records
 * that name as ServerManager's current shop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class buildingButton : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerDownHandler
{
    public string Scene = "";
    public string shopName = "";
    public popupScript popupsc;

    public void OnPointerClick(PointerEventData p)
    {
        Debug.Log("wtf ");
        popupsc.Open(GetComponent<SpriteRenderer>().sprite, Scene);
        if (shopName != "")
        {
            ServerManager.currentShop = shopName;
        }
    }

    public void OnPointerDown(PointerEventData p)
    {
        Debug.Log("working shit");
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
