/*
 * Sets eight pony sprite slots from the "o" array in JSON. Each entry is read as an integer,
 * padded to four digits and appended to a part name under itemsData/pony/. Nothing changes when
 * "o" is absent.
 */
using SimpleJSON;
using UnityEngine;

public class ponySetUp : MonoBehaviour, itemData<JSONNode>
{
	public SpriteRenderer Body;

	public SpriteRenderer Tail;

	public SpriteRenderer HairBack;

	public SpriteRenderer Head;

	public SpriteRenderer Hair;

	public SpriteRenderer Eyes;

	public SpriteRenderer Wigs;

	public SpriteRenderer Backhair;

	private void Start()
	{
	}

	public void processData(JSONNode data)
	{
		if (data["o"] != null)
		{
			// For example, o[0] = 12 loads "itemsData/pony/body0012".
			Body.sprite = Library.LoadAsset<Sprite>("itemsData/pony/body" + ((int)data["o"][0]).ToString("0000"));
			Tail.sprite = Library.LoadAsset<Sprite>("itemsData/pony/tail" + ((int)data["o"][1]).ToString("0000"));
			// HairBack loads from the tail set, using index 2.
			HairBack.sprite = Library.LoadAsset<Sprite>("itemsData/pony/tail" + ((int)data["o"][2]).ToString("0000"));
			Head.sprite = Library.LoadAsset<Sprite>("itemsData/pony/head" + ((int)data["o"][3]).ToString("0000"));
			Hair.sprite = Library.LoadAsset<Sprite>("itemsData/pony/hair" + ((int)data["o"][4]).ToString("0000"));
			Eyes.sprite = Library.LoadAsset<Sprite>("itemsData/pony/eyes" + ((int)data["o"][5]).ToString("0000"));
			Wigs.sprite = Library.LoadAsset<Sprite>("itemsData/pony/wigs" + ((int)data["o"][6]).ToString("0000"));
			Backhair.sprite = Library.LoadAsset<Sprite>("itemsData/pony/backhair" + ((int)data["o"][7]).ToString("0000"));
		}
	}

	private void Update()
	{
	}
}
