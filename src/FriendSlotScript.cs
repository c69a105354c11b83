using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// One slot in the friends popup; shows either the loaded friend or the empty placeholder.
/// </summary>
public class FriendSlotScript : MonoBehaviour
{
        public string cid = "null";
	// Use this for initialization
	void Start ()
	{

	}
        public void setData(string id, string name, string outfit, int coins, int treats, byte flag){
                // Shows the loaded part and hides the placeholder before filling it in.
                transform.Find("FriendLoaded").gameObject.SetActive(true);
                transform.Find("NoFriend").gameObject.SetActive(false);
                Transform fl = transform.Find("FriendLoaded");
                cid = id;
                fl.Find("NameField").GetComponent<Text>().text = name; //sets the username text
                fl.Find("Bot").GetComponent<PetSetUp>().setOutfit(JSON.Parse(outfit)); //loads the pets outfit + setup happens inside the petsetup component
        }
        public void clearData(){
                transform.Find("FriendLoaded").gameObject.SetActive(false); //hide the regular part
                transform.Find("NoFriend").gameObject.SetActive(true); //show the no friend part
                // An empty cid marks the slot as empty; FriendsPopup.ResetIt checks this on the
                // last slot.
                cid = "";
        }
        public void clickedVisit(){ //only visit the friends room that the player has joined, normally
            Debug.Log("plz take me to "+cid);
            MainFunctions.spawnLoading("loadingScene");
            Message.Session(30).SetString("vr").SetString(cid).Send();
        }
	// Update is called once per frame
	void Update ()
	{

	}
}
