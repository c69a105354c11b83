/*
 * Turns a fruit on a tree plot into an inventory item. setTree must first link the plot and tree.
 * Held then records a new inventory entry in the local database, reports it to the server with the
 * plot's and fruit's ids, and lowers the tree's count by one. LetGoInv and LetGoOutside handle
 * where the held fruit is released, passing it to its item commands or placing it in the current
 * house.
 */
using UnityEngine;

public class FruitScript : MonoBehaviour, FruitsScript
{
        public plot plotsc;
        public TreesScript treesc;
        public int num;
        void Awake()
        {

        }

        public void Init(int n)
        {
                num = n;
        }

        public void setTree(plot plot, TreesScript tree)
        {
                plotsc = plot;
                treesc = tree;
        }

        public void Held() //this is inventory held
        {
                itemInfo info = GetComponent<itemInfo>();
                // Reparents the fruit next to the plot object, under that object's parent.
                gameObject.transform.parent = plotsc.getGameObject().transform.parent;
                info.id = NodeIOClient.getitemId(); //gets the id
                NodeIOClient.db["inv"][info.id] = new SimpleJSON.JSONObject(); //creates the json tree thing
                NodeIOClient.db["inv"][info.id]["n"] = info.itemName; //enters name
                NodeIOClient.db["inv"][info.id]["r"] = 0;
                NodeIOClient.db["inv"][info.id]["sortingId"] = 999;
                NodeIOClient.db["inv"][info.id]["x"] = 0;
                NodeIOClient.db["inv"][info.id]["y"] = 0;
                NodeIOClient.db["inv"][info.id]["rot"] = 0;
                // The buffer is sized as 30 bytes plus the lengths of both ids; the first byte is
                // the session header, then the command and the plot id before the fruit id.
                Message m = new Message(new byte[30 + info.id.Length + plotsc.getGameObject().GetComponent<itemInfo>().id.Length]);
                m.bytes[0] = Message.HEADER_SESSION;
                m.SetString("hfruit").SetString(plotsc.getGameObject().GetComponent<itemInfo>().id).SetString(info.id);
                NodeIOClient.Socket.Send(m.GetBuffer());
                treesc.substractNum(1);
        }
        public void LetGoInv()
        {
                itemCommands c = gameObject.GetComponent<itemCommands>();
                if (c != null)
                {
                        c.itemInInv();
                }
        }
        public void LetGoOutside()
        {
                Debug.Log("ok dada");
                GetComponent<itemInfo>().fruit = false;
                mainMenuMain.main.house.GetComponent<indoorHouse>().addItem("current", GetComponent<itemInfo>().id, gameObject, false);
        }
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
