using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Paged list of incoming friend requests, four slots per page, filled from the server's reply.
/// </summary>
public class FriendRequestsPopup : MonoBehaviour
{
        public static FriendRequestsPopup main;
        public GameObject[] FriendsList;
        public GameObject socialfriends;
        public FriendsPopup fpop;
        public GameObject loading;
        private int npages = 1;
        public int page;
        private bool pageLoaded;
	// Use this for initialization
	void Start ()
	{
                Debug.Log("starting lol");
                main = this;
                setUpFriends(null);
                // Page count is ceil(requests / 4), so 5 requests gives 2 pages; no requests give 0,
                // kept at 1 below.
                npages = (int)Mathf.Ceil(NodeIOClient.db["invitesReceived"].Count/4f);
                if(npages == 0)
                    npages = 1;
                transform.Find("navigateright").GetComponent<Button>().onClick.AddListener(onClickRight);
                transform.Find("navigateleft").GetComponent<Button>().onClick.AddListener(onClickLeft);
                DisplayFriends();
	}
        void onClickRight(){
                if(!pageLoaded) return; //dont go to other page if its not loaded
                page++;
                // Keeps page within 0 to npages-1.
                page = (int)Mathf.Clamp(page,0,npages-1);
                DisplayFriends();
        }
        void onClickLeft(){
                if(!pageLoaded) return; //dont go to other page if its not loaded
                page--;
                page = (int)Mathf.Clamp(page,0,npages-1);
                DisplayFriends();
        }
        /*
           loads friend datas, from friends list, it only loads page and page+6 data to handle each page
         */
        public void setUpFriends(JSONNode friends){
                if(friends == null) return; //well..dont do stuff when we dont have the json..
                // With page 0 this loop runs from -6 to -1.
                for(int i = page*6-6;i<page*6;i++){ //loops through the friendlist
                        if(friends[i] == null) break; //if we reach the end of the list, we break entirely
                        Debug.Log(friends[i]);
                }
        }
	public void Open ()
	{
                DisplayFriends(); //display friends
	}
        /*
         * Sends a request to the server asking for the friends data from this index
         */
        public void DisplayFriends(){
                socialfriends.SetActive(false);
                loading.SetActive(true);
                Debug.Log("sending gfr");
                // Asks for 4 entries starting at page*4, so page 2 starts at index 8.
                Message.Session(30).SetString("gfr").SetInt(page*4).SetInt(4).Send();
        }
        public void onResult(Message msg){
                socialfriends.SetActive(true);
                loading.SetActive(false);
                Debug.Log("got result");
                // count must be 4 or less, since FriendsList is indexed by it and the second loop
                // hides slots up to 4.
                int count = msg.GetInt();
                Debug.Log("len = "+count);
                for(int i=0;i<count;i++){ //set the first x slots
                        FriendsList[i].SetActive(true);
                        // Arguments are read in the order id, name, outfit, coins, treats, flag,
                        // matching the server's layout; reordering them misreads the message.
                        FriendsList[i].GetComponent<FriendRequestSlot>().setData(msg.GetString(),msg.GetString(),msg.GetString(),msg.GetInt(),msg.GetInt(),msg.GetByte());

                }
                for(int i=count;i<4;i++){ //set the rest of the slots
                        FriendsList[i].SetActive(false);
                }
                pageLoaded = true;//now the page is considered loaded
        }
        /*
         * accepting citizen response
         */
        public void acceptCallback(Message msg){
                string acptId = msg.GetString();
                byte result = msg.GetByte();
                // Reply byte 0 means the accept failed, 1 means it succeeded; other values do
                // nothing.
                if(result == 0){ //error
                    MainFunctions.Alert("Error", "pirateparrot");
                }else if(result == 1){
                    MainFunctions.Alert("Accepted", "pirateparrot");
                    // Marks the friend locally so the friends count includes it without reloading
                    // data.
                    NodeIOClient.db["friends"][acptId] = true; //add it manually to local client until a relogin lol
                    // Goes back to the first page and asks for the request list again, since the
                    // accepted entry has left it.
                    page = 0;
                    DisplayFriends();
                    // Lets the friends popup reload when its last slot is empty.
                    fpop.ResetIt();
                }
        }
        public void Accept(){
                Close();
        }
        public void Close(){
                GetComponent<CanvasGroup>().DOFade(0,0.5f);
                GetComponent<RectTransform>().DOAnchorPosY(-40,0.5f);
                Invoke("destroyParent",0.5f);

        }
        public void destroyParent(){
                Destroy(gameObject);
        }
	// Update is called once per frame
	void Update ()
	{

	}
}
