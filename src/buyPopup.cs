/*
 * Shows a purchase dialog for one item with a quantity stepper. When Buy is pressed, it passes
 * itself to callback, which reads the item, amount and price from it. Awake hides and shrinks
 * inner, Open fills the icon and texts and tweens inner in, and Close fades and lowers the popup
 * before destroying it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class buyPopup : MonoBehaviour
{
    public string shop = "";
    public string itemToBuy = "";
    /// <summary>
    /// "g" keeps the default price tag; any other currency swaps in the pricetag2 sprite.
    /// </summary>
    public string currency = "g";
    public int amount = 1;
    public GameObject inner;
    public Image icon;
    public Text pricetxt;
    public Text titletxt;
    public Image pricetag;
    public Text amounttxt;
    public int price;
    public System.Action<buyPopup> callback;

    private void Awake()
    {
        inner.GetComponent<CanvasGroup>().alpha = 0f;
        inner.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    }

    private void Start()
    {
    }

    public void Open()
    {
        base.gameObject.SetActive(true);
        icon.sprite = findSprite(Library.LoadAsset<GameObject>("items/" + itemToBuy));
        titletxt.text = itemToBuy;
        // The total is price × amount with group separators, e.g. 1200 × 3 shows as 3,600 in
        // cultures that use commas.
        pricetxt.text = (price * amount).ToString("n0");
        amounttxt.text = amount.ToString("n0");
        if (currency != "g")
        {
            pricetag.sprite = Library.LoadAsset<Sprite>("pricetag2");
        }
        inner.GetComponent<CanvasGroup>().DOFade(1f, 0.7f).ForceInit();
        inner.transform.DOScale(1f, 0.7f).SetEase(Ease.InOutBack).ForceInit();
    }

    /// <summary>
    /// Searches depth first for an object named color1 or icon and returns its sprite, or null if
    /// none exists.
    /// </summary>
    private Sprite findSprite(GameObject search)
    {
        if (search.name == "color1" || search.name == "icon")
        {
            return search.GetComponent<SpriteRenderer>().sprite;
        }
        foreach (Transform item in search.transform)
        {
            if (item.name == "color1" || item.name == "icon")
            {
                return item.GetComponent<SpriteRenderer>().sprite;
            }
            Sprite found = findSprite(item.gameObject);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public void addAmount()
    {
        // The quantity stays between 1 and 50, and the total is refreshed with each step.
        if (amount < 50)
        {
            amount++;
            amounttxt.text = amount.ToString("n0");
            pricetxt.text = (price * amount).ToString("n0");
        }
    }

    public void reduceAmount()
    {
        if (amount > 1)
        {
            amount--;
            amounttxt.text = amount.ToString("n0");
            pricetxt.text = (price * amount).ToString("n0");
        }
    }

    public void Buy()
    {
        if (callback != null)
        {
            callback(this);
        }
    }

    public void Close()
    {
        GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
        GetComponent<RectTransform>().DOAnchorPosY(-40f, 0.5f);
        // The destroy is delayed 0.5 seconds to match the fade and slide.
        Invoke("destroyParent", 0.5f);
    }

    public void destroyParent()
    {
        Object.Destroy(base.gameObject);
    }

    private void Update()
    {
    }
}
