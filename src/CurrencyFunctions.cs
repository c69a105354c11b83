/*
 * Shows a whole-number currency total in a UI Text and animates changes to it. updateAmount
 * compares the new total with currencyAmount, clones this whole object as a floating bubble that
 * shows the gain or loss, and calls Set. Set either writes the text at once or tweens it from the
 * old total. Each clone runs its own tween sequence and destroys itself about 1.3 seconds later,
 * while the original keeps showing the total.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CurrencyFunctions : MonoBehaviour
{
    public Text Text;
    public Shadow Shadow;
    public Outline Outline;

    /// <summary>
    /// Last total passed to Set; updateAmount and Substract work out differences from it, and a
    /// non-fast Set starts its tween from it.
    /// </summary>
    public int currencyAmount;
    public string extraTxt = "";

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Set(int amount, bool fast = false)
    {
        if(fast)
        {
            Text.text = amount.ToString("n0") + extraTxt;
        } else
        {
            // The tween feeds floats to UpdateTxt over 0.7 s. currencyAmount already holds the
            // target by the next line, so a later Set starts from that target rather than from the
            // number on screen.
            DOTween.To(UpdateTxt,currencyAmount,amount,0.7f);
        }

        currencyAmount = amount;
    }

    public void UpdateTxt(float amount)
    {
        // Floor keeps the count whole mid-tween; for example, 100 to 250 shows values such as 173
        // and reaches 250 only at the end. "n0" adds group separators for the current culture.
        Text.text = Mathf.Floor(amount).ToString("n0") + extraTxt;
    }

    public void Substract(int amount)
    {
        Set(currencyAmount - amount);

        // Set runs before the clone, so the bubble copy carries the reduced total; doRedEffect
        // then replaces its text.
        GameObject bubble = Instantiate(this.gameObject, this.gameObject.transform.parent);

        CurrencyFunctions currency = bubble.GetComponent<CurrencyFunctions>();

        currency.doRedEffect(amount);
    }

    public void updateAmount(int amount)
    {

        // A lower total takes the red path. An equal or higher total spawns a "+" bubble showing
        // the difference.
        if (amount < currencyAmount)
        {
            Substract(currencyAmount - amount);
            return;
        }

        GameObject bubble = Instantiate(this.gameObject, this.gameObject.transform.parent);

        CurrencyFunctions currency = bubble.GetComponent<CurrencyFunctions>();

        currency.doEffect(amount - currencyAmount);

        Set(amount);
    }

    public void doRedEffect(int amount)
    {
        Text.text = "-" + amount.ToString("n0");
        Text.color = new Color32(255, 20, 0,255);

        Shadow.effectColor = new Color32(119, 36, 36, 255);
        Outline.effectColor = new Color32(119, 36, 36, 255);

        gameObject.GetComponent<CanvasGroup>().alpha = 0;

        gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.3f);

        // Both moves read localPosition when called, so the second one targets start y minus 50.
        // The bubble drops 30 over 0.5 s, then after 1 s drops a further 20 while it fades out
        // from 1.1 s to 1.3 s, when it is destroyed.
        gameObject.GetComponent<RectTransform>().DOLocalMoveY(gameObject.GetComponent<RectTransform>().localPosition.y - 30, 0.5f).SetEase(Ease.OutQuart);
        gameObject.GetComponent<RectTransform>().DOLocalMoveY(gameObject.GetComponent<RectTransform>().localPosition.y - 50, 0.3f).SetDelay(1);
        gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetDelay(1.1f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    public void doEffect(int amount)
    {
        Text.text = "+" + amount.ToString("n0");

        gameObject.GetComponent<CanvasGroup>().alpha = 0;

        gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.3f);

        gameObject.GetComponent<RectTransform>().DOLocalMoveY(gameObject.GetComponent<RectTransform>().localPosition.y - 30, 0.5f).SetEase(Ease.OutQuart);
        // Same timing as doRedEffect, plus a 1.2 times swell over the first 0.5 s; the text
        // colours stay as cloned.
        gameObject.GetComponent<RectTransform>().DOScale(gameObject.GetComponent<RectTransform>().localScale*1.2f, 0.5f).SetEase(Ease.OutQuart);
        gameObject.GetComponent<RectTransform>().DOLocalMoveY(gameObject.GetComponent<RectTransform>().localPosition.y - 50, 0.3f).SetDelay(1);
        gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetDelay(1.1f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
