/*
 * Opens a purchase popup when the item is pressed and, on confirmation, sends a buy request to the
 * server. The popup gets the shop, item, currency and price, with Buy as its callback. Buy sends
 * the shop, item and the amount chosen in the popup, then closes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SimpleJSON;
public class itemBuy : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public string shop = "";
    public string itemToBuy = "";
    public string currency = "g";
    public int price;

	// Use this for initialization
	void Start () {

	}

    public void OnPointerDown(PointerEventData p) {

        Debug.Log("we here buying " + itemToBuy);
        // The popup is parented to the object at the root path "/Canvas", so that object must
        // exist in the scene.
        GameObject z = Instantiate(Library.LoadAsset("popups/BuyUi", typeof(GameObject)), GameObject.Find("/Canvas").transform) as GameObject;
        buyPopup bp = z.GetComponent<buyPopup>();
        bp.shop = shop;
        bp.itemToBuy = itemToBuy;
        bp.currency = currency;
        bp.price = price;
        bp.callback = Buy;
        bp.Open();

    }
    public void Buy(buyPopup popup) {
        // The buffer size grows with both string lengths; the session header byte goes first, then
        // the fields are appended in the order the server reads them.
        Message buy = new Message(new byte[35 + itemToBuy.Length + shop.Length]);
        buy.bytes[0] = Message.HEADER_SESSION;

        buy.SetString("buy").SetString(shop).SetString(itemToBuy).SetInt(popup.amount);
        NodeIOClient.Socket.Send(buy.GetBuffer());
        popup.Close();
    }

    public void OnPointerUp(PointerEventData p) {
    }


    // Update is called once per frame
    void Update () {
	}
}
