/*
 * Shows a price with a currency icon. processData reads the amount from "p" and the currency from
 * "c"; "g" selects type 1, and any other value, or none, selects type 2. setType 1 loads the coins
 * sprite with gold text, and setType 2 loads the tokens sprite with blue text. Any other type
 * leaves the icon and colors unchanged.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class priceTagData : MonoBehaviour, itemData<JSONNode>
{
	public Text price;

	public SpriteRenderer priceSprite;

	public int priceint;

	public string currency;

	private void Start()
	{
	}

	public void setType(int type)
	{
		switch (type)
		{
		case 1:
			priceSprite.sprite = Library.LoadAsset<Sprite>("coins");
			price.color = new Color32(253, 220, 53, byte.MaxValue);
			price.GetComponent<Shadow>().effectColor = new Color32(96, 61, 29, byte.MaxValue);
			price.GetComponent<Outline>().effectColor = new Color32(96, 61, 29, byte.MaxValue);
			break;
		case 2:
			priceSprite.sprite = Library.LoadAsset<Sprite>("tokens");
			price.color = new Color32(28, 134, 237, byte.MaxValue);
			price.GetComponent<Shadow>().effectColor = new Color32(0, 64, 112, byte.MaxValue);
			price.GetComponent<Outline>().effectColor = new Color32(0, 64, 112, byte.MaxValue);
			break;
		}
	}

	public void setData(int amount, int type)
	{
		// "n0" adds group separators and no decimals: 12500 shows as "12,500" under a culture that
		// uses commas.
		price.text = amount.ToString("n0");
		setType(type);
	}

	public void processData(JSONNode data)
	{
		if (data["p"] != null)
		{
			int amount = (int)data["p"];
			priceint = amount;
			price.text = amount.ToString("n0");
			currency = data["c"];
			// Any currency other than "g", including a missing one, is shown as tokens.
			if (data["c"] == "g")
			{
				setType(1);
			}
			else
			{
				setType(2);
			}
		}
	}

	private void Update()
	{
	}
}
