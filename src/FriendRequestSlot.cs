using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// One slot in the friend requests popup; shows a requester's name and pet and sends the accept
/// request for that id.
/// </summary>
public class FriendRequestSlot : MonoBehaviour
{
        string cid = "null";
        /// <summary>
        /// Latches to false after the first send so repeated clicks send only one accept per request.
        /// </summary>
        bool canAccept = true;
	// Use this for initialization
	void Start ()
	{
		transform.Find("AcceptBtn").GetComponent<Button>().onClick.AddListener(clickedAccept);
	}
        /// <summary>
        /// Only id, name and outfit are used; coins, treats and flag are read so the caller
        /// consumes them from the message in order.
        /// </summary>
        public void setData(string id, string name, string outfit, int coins, int treats, byte flag){
                Transform fl = transform;
                cid = id;
                canAccept = true;
                fl.Find("NameField").GetComponent<Text>().text = name; //sets the username text
                // The outfit string is parsed as JSON before being handed to the pet setup
                // component.
                fl.Find("Bot").GetComponent<PetSetUp>().setOutfit(JSON.Parse(outfit)); //loads the pets outfit + setup happens inside the petsetup component
        }
        public void clearData(){
                transform.Find("FriendLoaded").gameObject.SetActive(false); //hide the regular part
                transform.Find("NoFriend").gameObject.SetActive(true); //show the no friend part
        }
        public void clickedVisit(){ //only visit the friends room that the player has joined, normally
            Debug.Log("plz take me to "+cid);
            MainFunctions.spawnLoading("loadingScene");
            // Asks the server to visit the room of cid; the loading scene is spawned first so it
            // shows while waiting.
            Message.Session(30).SetString("vr").SetString(cid).Send();
        }
        public void clickedAccept(){
            if(canAccept){
                Debug.Log("accepting : "+cid);
                Message.Session(30).SetString("acf").SetString(cid).Send();
                canAccept = false;
            }
        }
        public void clickedDecline(){
        }
	// Update is called once per frame
	void Update ()
	{

	}
}
