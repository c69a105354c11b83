/*
 * Popup for looking up another player by name and then adding them as a friend or visiting them.
 * onSearchClick sends an "sp" session message with the typed text. It disables the search button
 * and shows a spinner until onResult handles the reply. onResult fills the stats panel and stores
 * the found id in cDisplayed. onAddClick sends that id with "af", and enterClick sends it with
 * "vr". Awake makes root point to the most recently awakened instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class SearchPopup : MonoBehaviour {

  string lastSearch = "fucking nothing lol gtfo fag you can't hack shit with your low IQ potato brain";

  public static SearchPopup root;
  /// <summary>
  /// The string "null" is a sentinel meaning no player is shown; onAddClick sends nothing while it
  /// holds this value.
  /// </summary>
  string cDisplayed = "null";
  public InputField inpField;
  /// <summary>
  /// isWaiting stays true from a search request until its reply arrives, which blocks new searches
  /// and friend requests.
  /// </summary>
  bool isWaiting = false;
  public Text nameField;
  public Text idField;
  public Text onlineField;
  public Text CoinsField;
  public Text TreatsField;
  public Button searchBtn;
  public Text alertTxt;
  public GameObject PlayersStats;
  public GameObject theNothing;
  public PetSetUp PlayerDisplay;
  public GameObject inner;
  public GameObject loading;

  void Awake()
  {
    root = this;
  }

  public void Open()
  {
    gameObject.SetActive(true);
    loading.SetActive(false);
    // Opening starts the inner panel at 0.7 scale and fully transparent, then tweens both to full
    // over 0.7 s.
    inner.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    inner.GetComponent<CanvasGroup>().alpha = 0;
    inner.GetComponent<CanvasGroup>().DOFade(1, 0.7f).ForceInit();
    inner.transform.DOScale(1, 0.7f).SetEase(Ease.InOutBack).ForceInit();
  }

  public void onSearchClick()
  {
    if (isWaiting)
    {
      return;
    }
    searchBtn.interactable = false;
    loading.SetActive(true);
    PlayersStats.SetActive(false);
    theNothing.SetActive(false);
    Message.Session(30).SetString("sp").SetString(inpField.text).Send();
    isWaiting = true;
    // The text is kept in lastSearch before the field is cleared for the next search.
    lastSearch = inpField.text;
    inpField.text = "";

  }

  public void Close(){
    GetComponent<CanvasGroup>().DOFade(0,0.5f);
    GetComponent<RectTransform>().DOAnchorPosY(-40,0.5f);
    // Destruction is delayed 0.5 s so that the fade and slide can finish.
    Invoke("destroyParent",0.5f);
  }

  public void destroyParent(){
    Destroy(gameObject);
  }

  public void onAddClick()
  {
    if(isWaiting == true || cDisplayed == "null")
    return;
    
    Message.Session(30).SetString("af").SetString(cDisplayed).Send();
  }

  public void onAddResult(Message msg)
  {
    // The reply holds the id, then a result byte. 0 and 1 each show an alert, and any other value
    // shows nothing.
    string id = msg.GetString();
    byte result = msg.GetByte();
    if(result == 0)
    {
      MainFunctions.Alert("Request already sent or player not found", "pirateparrot");
    }
    else if(result == 1)
    {
      MainFunctions.Alert("Friend request sent !", "pirateparrot");
    }
  }

  public void onResult(Message msg)
  {
    string id = msg.GetString();
    // The second string is the player name, or "null" when no player matched. The fields after it
    // must be read in order: outfit JSON, coins, treats, status byte.
    string res = msg.GetString();
    Debug.Log("got res : " + res);
    if (res == "null")
    {
      cDisplayed = "null";
      idField.text = "Doesn't exist.";
      alertTxt.text = "Player doesn't exist, beware of the username capitalization";
      PlayersStats.SetActive(false);
      theNothing.SetActive(true);
    }
    else
    {
      cDisplayed = id;
      idField.text = id;
      nameField.text = res;
      PlayerDisplay.setOutfit(JSON.Parse(msg.GetString()));
      CoinsField.text = msg.GetInt().ToString("n0");
      TreatsField.text = msg.GetInt().ToString("n0");
      byte onlineStatut = msg.GetByte();
      bool isOnline = false;
      // The status byte is peeled by subtracting 8, 4, 2 and 1 in turn, and only the 4 step marks
      // the player online. Example: 13 → 5 after 8 → 1 after 4, so online. 3 never reaches the 4
      // step, so offline.
      if (onlineStatut >= 8)
      {
        onlineStatut -= 8;
      }
      if (onlineStatut >= 4)
      {
        onlineStatut -= 4;
        isOnline = true;
      }
      if (onlineStatut >= 2)
      {
        onlineStatut -= 2;
      }
      if (onlineStatut >= 1)
      {
        onlineStatut -= 1;
      }
      if (isOnline == true)
      {
        onlineField.text = "Online";
      }
      else
      {
        onlineField.text = "Offline";
      }
      PlayersStats.SetActive(true);
      theNothing.SetActive(false);
    }
    // Both branches end the wait and restore the button, so a new search is possible after any
    // reply.
    isWaiting = false;
    searchBtn.interactable = true;
    loading.SetActive(false);
  }

  public void enterClick()
  {
    MainFunctions.spawnLoading("loadingScene");
    // Unlike onAddClick, this sends cDisplayed without checking isWaiting or the "null" sentinel.
    Message.Session(30).SetString("vr").SetString(cDisplayed).Send();
  }

  void Update () {
		
	}
}
