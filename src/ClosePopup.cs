/*
 * Animates a UI popup in and out with DOTween. Open fades the CanvasGroup in and slides it from y
 * 50 to y -5, and Close fades it out, slides it to y -40, then destroys the popup's object.
 */
using UnityEngine;
using DG.Tweening;

public class ClosePopup : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Open()
    {
        GetComponent<CanvasGroup>().alpha = 0f;
        GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 50, 0);
        GetComponent<RectTransform>().DOAnchorPosY(-5, 0.5f);
    }
    public void Close()
    {
        GetComponent<CanvasGroup>().DOFade(0, 0.5f);
        GetComponent<RectTransform>().DOAnchorPosY(-40, 0.5f);
        // The 0.5 second delay matches the tweens, so the object is destroyed only after the fade
        // and slide have finished.
        Invoke("destroyParent", 0.5f);
    }
    public void destroyParent()
    {
        Destroy(this.gameObject);
    }
}
