/*
 * Sends non-empty text as a chat message through ShopHandler.main.sendChatMsg and clears it. It
 * then fades and slides the parent panel and destroys it after 0.5 s. Empty text only closes the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class sendMsgBtn : MonoBehaviour {

	public Text inp;

	void Start () {
	}

  public void sendMsg()
  {
    if(inp.text != "")
    {
      ShopHandler.main.sendChatMsg(inp.text);
      inp.text = "";
    }
    transform.parent.GetComponent<CanvasGroup>().DOFade(0,0.5f);
    transform.parent.GetComponent<RectTransform>().DOAnchorPosY(0,0.5f);
    Invoke("destroyParent", 0.5f);
  }

  public void destroyParent()
  {
    Destroy(transform.parent.gameObject);
  }

  void Update () {
	}
}
