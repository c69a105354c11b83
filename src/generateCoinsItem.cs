/*
 * A placed item that sells something for a price. processData stores its JSON, and a tap on the
 * item opens a buy popup filled from that data, walks the player's pet to a point on the item and,
 * in a room, tells the server about the move. When the popup confirms, Buy sends the purchase with
 * the current place, the item's id and the chosen amount, then closes the popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.UI;

public class generateCoinsItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, itemData<JSONNode>
{
        public float destination;
        Vector3 oldposition;
        bool settedup = false;
        JSONNode data;
        public Text Field;

        // Use this for initialization
        void Start()
        {

        }

                /// <summary>
                /// The price text and the settedup flag are set only when the data names an item
                /// under itembuy; other data is stored but shows nothing.
                /// </summary>
                public void processData(JSONNode newData)
                {
                        data = newData;
                        if (newData["itembuy"] != null)
                        {
                                Field.text = (string)data["p"];
                                settedup = true;
                        }
                }

        public void OnPointerDown(PointerEventData p)
        {
                oldposition = gameObject.transform.position;
        }

                public void OnPointerUp(PointerEventData p)
                {
                        Debug.Log(settedup);
                // A press counts as a tap only if the item has not moved between pointer down and
                // up, and not while mainBar.barnum is 2.
                if (oldposition == gameObject.transform.position && mainBar.barnum != 2)
                {
                        buyPopup pop = Object.Instantiate(Library.LoadAsset("popups/BuyUi"), GameObject.Find("/Canvas").transform).GetComponent<buyPopup>();
                        pop.itemToBuy = (string)data["itembuy"];
                        pop.currency = (string)data["c"];
                        pop.price = (int)data["p"];
                        pop.callback = Buy;
                        pop.Open();

                        // destination is an x offset in this item's local space, converted to
                        // world x for the pet's walk.
                        mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().goTo(gameObject.transform.TransformPoint(destination, 0, 0).x);
                        if (MainFunctions.isInRoom()){
                                // The world x is sent as a whole number of hundredths, floored, so
                                // an x of 1.237 is sent as 123.
                                ShopHandler.main.cRoom.createMsg(10).SetString("pm").SetInt((int)Mathf.Floor(gameObject.transform.TransformPoint(destination, 0, 0).x * 100)).Send(); //makes the playerVisual go to the item
                        }



                        foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>())
                        {
                                // Each sprite flashes to 80 percent grey and bounces back to white
                                // over half a second.
                                s.color = new Color(0.8f, 0.8f, 0.8f);
                                s.DOColor(new Color(1, 1, 1), 0.5f).SetEase(Ease.OutBounce);
                        }
                }

                }

                public void Buy(buyPopup popup)
                {
                        Message msg = new Message(new byte[35 + GetComponent<itemInfo>().id.Length]);
                        msg.bytes[0] = Message.HEADER_SESSION;
                        msg.SetString("gen").SetString(ServerManager.currentPlace).SetString(GetComponent<itemInfo>().id).SetInt(popup.amount); //sets the id of it
                        NodeIOClient.Socket.Send(msg.GetBuffer()); //sends the message
                        popup.Close();
                }

        public void OnOpen(){
                GameObject part = Instantiate(Library.LoadAsset("effects/PickupDiamond")) as GameObject;
                part.transform.position = new Vector3(transform.position.x, transform.position.y, part.transform.position.z);
        }

        void OnMouseDown(){
        }
        void OnMouseUp(){
        }

        // Update is called once per frame
        void Update()
        {

        }
}
