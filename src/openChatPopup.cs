using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class openChatPopup : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void openChat(){
        // KeyboardScript.main being set means a chat keyboard is already open.
        if(KeyboardScript.main == null){
            GameObject k = Instantiate(Library.LoadAsset("popups/KeyboardChat"),GameObject.Find("/Canvas").transform);
            k.GetComponent<CanvasGroup>().alpha = 0f;
            k.GetComponent<CanvasGroup>().DOFade(1f,0.5f);
            // Starts at the anchor and slides to y -45 while fading in over half a second.
            k.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0,0);
            k.GetComponent<RectTransform>().DOAnchorPosY(-45,0.5f);
        }
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
