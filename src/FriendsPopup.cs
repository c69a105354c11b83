using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Paged friends list, six slots per page, filled from the server's gf reply.
/// </summary>
public class FriendsPopup : MonoBehaviour
{
        public static FriendsPopup main;
        public GameObject[] FriendsList;
        public GameObject socialfriends;
        public GameObject loading;
        public GameObject newIcon;
        public Text PageField;
        private int npages = 1;
        public int page;
        private bool pageLoaded;
	// Use this for initialization
	void Start ()
	{
                main = this;
                setUpFriends(NodeIOClient.db["friends"]);
                // Shows the new-icon when there is at least one received invite.
                if(NodeIOClient.db["invitesReceived"].Count > 0) newIcon.SetActive(true);
                NodeIOClient.RemoteCall("searchPlayer",new object[]{"SamplePlayer"}).onString((s)=>{
                    Debug.Log("got result for rpc : "+s);
                });
	}
        public void ResetIt(){
            // Reloads only when the sixth slot is empty, meaning the current page was not full and
            // a new friend may fit on it.
            if(FriendsList[5].GetComponent<FriendSlotScript>().cid == ""){
                DisplayFriends();
            }
        }
        void onClickRight(){
                // Ignores the click while a page request is pending or at the last page.
                if(!pageLoaded || page == (npages-1)) return; //dont go to other page if its not loaded
                page++;
                page = (int)Mathf.Clamp(page,0,npages-1);
                DisplayFriends();
        }
        void onClickLeft(){
                // Ignores the click while a page request is pending or at the first page.
                if(!pageLoaded || page == 0) return; //dont go to other page if its not loaded
                page--;
                page = (int)Mathf.Clamp(page,0,npages-1);
                DisplayFriends();
        }
        /*
           loads friend datas, from friends list, it only loads page and page+6 data to handle each page
         */
        public void setUpFriends(JSONNode friends){
                if(friends == null) return; //well..dont do stuff when we dont have the json..
                for(int i = page*6-6;i<page*6;i++){ //loops through the friendlist
                        if(friends[i] == null) break; //if we reach the end of the list, we break entirely
                        Debug.Log(friends[i]);
                }
        }
	public void Open ()
	{
                GetComponent<CanvasGroup>().alpha = 0;
                GetComponent<CanvasGroup>().DOFade(1,0.5f);
                GetComponent<RectTransform>().anchoredPosition = new Vector3(0,50,0);
                GetComponent<RectTransform>().DOAnchorPosY(-5,0.5f);
                // ceil(count / 6): 13 friends gives 3 pages, 0 friends gives 0, which is raised to
                // 1 below.
                npages = (int)Mathf.Ceil(NodeIOClient.db["friends"].Count/6f); //gets the number of pages
                if(npages == 0) //checks if its 0
                    npages = 1;
                DisplayFriends(); //display friends
                // Listeners are added on every Open, so opening twice makes one click fire twice.
                transform.Find("SocialFriends").Find("navigateright").GetComponent<Button>().onClick.AddListener(onClickRight);
                transform.Find("SocialFriends").Find("navigateleft").GetComponent<Button>().onClick.AddListener(onClickLeft);
	}
        /*
         * Sends a request to the server asking for the friends data from this index
         */
        public void DisplayFriends(){
                // Shows the page 1-based, so page 0 of 3 reads "1/3".
                PageField.text = page+1+"/"+npages; //sets the page field
                // Cleared until onResult arrives so the arrows can't start another request.
                pageLoaded = false;
                socialfriends.SetActive(false);
                loading.SetActive(true);
                // Asks for 6 friends starting at index page*6.
                Message.Session(30).SetString("gf").SetInt(page*6).SetInt(6).Send();
        }
        public void onResult(Message msg){
                socialfriends.SetActive(true);
                loading.SetActive(false);
                Debug.Log("got result");
                int count = msg.GetInt();
                Debug.Log("len = "+count);
                // count must be 6 or less to fit the FriendsList slots.
                for(int i=0;i<count;i++){ //set the first x slots
                        // Arguments are read in the order id, name, outfit, coins, treats, flag,
                        // matching the server's layout.
                        FriendsList[i].GetComponent<FriendSlotScript>().setData(msg.GetString(),msg.GetString(),msg.GetString(),msg.GetInt(),msg.GetInt(),msg.GetByte());

                }
                for(int i=count;i<6;i++){ //set the rest of the slots
                        FriendsList[i].GetComponent<FriendSlotScript>().clearData();
                }
                // Set last, after every slot has been filled.
                pageLoaded = true;//now the page is considered loaded
        }
        public void Accept(){
                Close();
        }
        public void Close(){
                GetComponent<CanvasGroup>().DOFade(0,0.5f);
                GetComponent<RectTransform>().DOAnchorPosY(-40,0.5f);
                // Destroys the popup once the 0.5 s fade and slide have finished.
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
