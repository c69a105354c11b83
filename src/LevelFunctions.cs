using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// Shows an experience total as a formatted number, a level and a fill bar, and animates changes
/// with DOTween. Each level spans 20000 points. UpdateTxt redraws from any value, Set records a new
/// total, and AddIt adds to the total with a green popup effect.
/// </summary>
public class LevelFunctions : MonoBehaviour {
    public Text Text;

    public Text TextLVL;
    public int currencyAmount;
	public Image expbar;

	// Use this for initialization
	void Start () {
    
	}
    public void Set(int amount,bool fast=false)
    {

        if (!fast)
        {
            // Tweens from the previous stored total to the new one over 1.5 seconds, calling
            // UpdateTxt with each intermediate value.
            DOTween.To(UpdateTxt, currencyAmount, amount, 1.5f);
        }
        else
        {
            UpdateTxt(amount);
        }

        // currencyAmount is updated at once, before the tween finishes.
        currencyAmount = amount;
    }

    public void UpdateTxt(float amount)
    {
        Text.text = Mathf.Floor(amount).ToString("n0");
		// For 45000 points: level 2, and the bar is 5000/20000 = 0.25 full.
		expbar.fillAmount = (amount % 20000f)/20000f;
		TextLVL.text = Mathf.Floor(amount / 20000f).ToString();
    }
    public void AddIt(int amount)
    {
		Set(amount + currencyAmount);
		Instantiate (Text.gameObject, Text.gameObject.transform.parent).GetComponent<greenEffect> ().doGreenEffect(amount);
    }

    public void updateAmount(int amount)
    {

        // Increases go through AddIt with the difference so the popup shows the gain; equal or
        // lower values are set directly.
        if (amount > currencyAmount)
        {
            AddIt(amount - currencyAmount);

        }
        else
        {
            Set(amount);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}


}
