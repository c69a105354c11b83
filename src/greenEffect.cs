/*
 * Shows a green "+amount" label that fades in, drifts down, fades out and then destroys its own
 * GameObject. Call doGreenEffect once per instance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class greenEffect : MonoBehaviour {

    public Text Text;
    public Shadow Shadow;
    public Outline Outline;
    // Start is called before the first frame update
    void Start() {

    }

    public void doGreenEffect(int amount)
    {
        // "n0" adds group separators and no decimals, so 12345 becomes "+12,345" (the separator
        // depends on the culture).
        Text.text = "+" + amount.ToString("n0");
        Text.color = new Color32(105, 211, 52, 255);
        Shadow.effectColor = new Color32(44, 128, 28, 255);
        Outline.effectColor = new Color32(44, 128, 28, 255);
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
        gameObject.GetComponent<RectTransform>().DOLocalMoveY(gameObject.GetComponent<RectTransform>().localPosition.y - 60, 0.5f).SetEase(Ease.OutQuart);
        // Both moves take their target from the position at call time. This second move starts at
        // 1 s and ends 100 units below the start, 40 past the first target.
        gameObject.GetComponent<RectTransform>().DOLocalMoveY(gameObject.GetComponent<RectTransform>().localPosition.y - 100, 0.3f).SetDelay(1);
        // The fade-out starts at 1.1 s and lasts 0.2 s, so the object is destroyed at about 1.3 s.
        gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetDelay(1.1f).OnComplete(() => {
            Destroy(gameObject);
        });
    }

    // Update is called once per frame
    void Update() {

    }
}
