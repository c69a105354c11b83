/*
 * Applies the "outfit" entry of JSON data to the PetSetUp on this object; with autoProcess set,
 * Start parses dataStr and applies it.
 */
using SimpleJSON;
using UnityEngine;

public class playerItemData : MonoBehaviour, itemData<JSONNode>
{
	public string dataStr = "";

	public bool autoProcess;

	private void Start()
	{
		if (autoProcess)
		{
			processData(JSON.Parse(dataStr));
		}
	}

	public void processData(JSONNode data)
	{
		if (data["outfit"] != null)
		{
			GetComponent<PetSetUp>().setOutfit(data["outfit"]);
		}
	}

	private void Update()
	{
	}
}
