/*
 * Runs a modal popup that shows a picture and, on Enter, leaves for another scene. Open records
 * the scene name and shop id, resets the fade state if the object is inactive, and tweens the dim
 * background, the panel and its scale in. Hide fades everything out and destroys the object when
 * the panel fade ends. A hidden popup is therefore gone unless Open runs again before that fade
 * finishes. Enter writes the shop id to ServerManager, calls ShopHandler.askLeave and loads the
 * stored scene behind a transition.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class EnterPopup : MonoBehaviour
{
    public GameObject bg;

    public GameObject inner;

    public GameObject shopwindow;

    private bool enabledthing;

    /// <summary>
    /// Holds the txt passed to Open; Enter loads it as a scene name.
    /// </summary>
    string currentScene = "";
    string currentShop = "";

    // Start is called before the first frame update
    void Start()
    {
    }

    public void Hide()
    {
        // Input is cut first, so clicks fall through during the 0.7 s fade-out.
        bg.GetComponent<Image>().raycastTarget = false;
        inner.GetComponent<CanvasGroup>().blocksRaycasts = false;
        bg.GetComponent<Image>().DOFade(0, 0.7f);
        inner.GetComponent<CanvasGroup>().DOFade(0, 0.7f).OnComplete(() => { disabled(); });
        inner.transform.DOScale(0.7f, 0.7f);
    }

    public void Open(Sprite pic, string txt, string shop)
    {
        currentScene = txt;
        currentShop = shop;

        if (!this.gameObject.activeSelf)
        {
            bg.GetComponent<Image>().raycastTarget = false;
            inner.GetComponent<CanvasGroup>().blocksRaycasts = false;
            // Only the alpha is zeroed; the background keeps its own colour.
            bg.GetComponent<Image>().color = new Color(bg.GetComponent<Image>().color.r, bg.GetComponent<Image>().color.g, bg.GetComponent<Image>().color.b, 0);
            inner.GetComponent<CanvasGroup>().alpha = 0;
            inner.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
        // Kills a running Hide fade, so its end no longer destroys the reopened popup.
        bg.GetComponent<Image>().DOKill();
        inner.GetComponent<CanvasGroup>().DOKill();
        inner.transform.DOKill();
        enabledthing = true;
        this.gameObject.SetActive(true);
        shopwindow.GetComponent<Image>().sprite = pic;
        
        bg.GetComponent<Image>().raycastTarget = true;
        inner.GetComponent<CanvasGroup>().blocksRaycasts = true;

        // ForceInit makes each tween read its start value now, right after the resets above. The
        // background fades only to half opacity.
        bg.GetComponent<Image>().DOFade(0.5f, 0.7f).ForceInit();
        inner.GetComponent<CanvasGroup>().DOFade(1, 0.7f).ForceInit();
        inner.transform.DOScale(1, 0.7f).SetEase(Ease.InOutBack).ForceInit();
    }

    public void Enter()
    {

        ServerManager.currentShop = currentShop;

        ShopHandler.main.askLeave();

        // The scene load runs as the transition's callback, after askLeave has already been
        // called.
        MainFunctions.spawnTrans(() => { Library.LoadScene(currentScene, true); }, "transitionScene");
    }

    void disabled() 
    {
        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
