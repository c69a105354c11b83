/*
 * Turns a world object into a tap-to-buy target for the item described in its JSON data.
 * OnPointerDown stores the position and OnPointerUp compares against it, so a drag does not count
 * as a tap. A real tap opens a buy popup, sends the player's pet walking toward the object and
 * flashes its sprites. Confirming in the popup calls Buy, which sends a "gen" request to the
 * server. processData must run before the first tap because OnPointerUp reads data.
 */
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class generatePony : MonoBehaviour, IPointerDownHandler, itemData<JSONNode>, IPointerUpHandler {
    public float destination;

    Vector3 oldposition;

    /// <summary>
    /// Set only when the data has an "itembuy" field; this class only logs it.
    /// </summary>
    bool settedup;

    JSONNode data;

    void Start() {

    }

    public void processData(JSONNode newData) {
        data = newData;
        if (newData["itembuy"] != null) {
            settedup = true;
        }
    }

    public void OnPointerDown(PointerEventData p) {
        oldposition = gameObject.transform.position;

    }

    public void OnPointerUp(PointerEventData p) {
        Debug.Log(settedup);
        // The position must be unchanged between press and release. Unity compares Vector3 values
        // approximately. Taps are also ignored while mainBar.barnum is 2.
        if (oldposition == gameObject.transform.position && mainBar.barnum != 2) {
            buyPopup newb = (Instantiate(Library.LoadAsset("popups/BuyUi", typeof(GameObject)), GameObject.Find("/Canvas").transform) as GameObject).GetComponent<buyPopup>();

            newb.itemToBuy = (string) data["itembuy"];
            newb.currency = (string) data["c"];
            newb.price = (int) data["p"];
            newb.callback = Buy;
            newb.Open();

            // destination is an x offset in this object's local space. For example, 1.5 walks the
            // pet to the world x of local point (1.5, 0, 0).
            mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().goTo(gameObject.transform.TransformPoint(new Vector3(destination, 0, 0)).x);

            foreach (SpriteRenderer rend in GetComponentsInChildren<SpriteRenderer>()) {
                // Each sprite drops to 80% brightness and bounces back to white over 0.5 s.
                rend.color = new Color(0.8f, 0.8f, 0.8f);
                rend.DOColor(new Color(1, 1, 1), 0.5f).SetEase(Ease.OutBounce);
            }
        }
    }

    public void Buy(buyPopup popup) {

        // The buffer is 35 bytes plus the item id length. The fields written are the session
        // header byte, "gen", the current place, the item id and the amount chosen in the popup.
        Message newmsg = new Message(new byte[35 + GetComponent<itemInfo>().id.Length]);
        newmsg.bytes[0] = Message.HEADER_SESSION;
        newmsg.SetString("gen").SetString(ServerManager.currentPlace).SetString(GetComponent<itemInfo>().id).SetInt(popup.amount);
        NodeIOClient.Socket.Send(newmsg.GetBuffer());
        popup.Close();
    }

    public void OnOpen() {
        
        GameObject diamondEffect = (Instantiate(Library.LoadAsset("effects/PickupDiamond", typeof(GameObject)))) as GameObject;
        diamondEffect.transform.position = new Vector3(transform.position.x, transform.position.y + 0, diamondEffect.transform.position.z);

    }
    void OnMouseDown() {
    }

    void OnMouseUp() {
    }

    // Update is called once per frame
    void Update() {

    }
}
