using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A garden plot. It grows a plant through stages based on the seconds since "pdate" (Unix
/// seconds). A full cycle lasts "pday" seconds, 86400 by default.
/// </summary>
public class PlotRealScript : MonoBehaviour, plot, itemData<JSONNode>
{
	public bool can = true;

	public GameObject inner;

	public GameObject currentPlant;

	private string current = "none";

	public itemInfo iteminfo;

	private JSONNode data;

	public DateTime nextChange;

	private void Start()
	{
	}

	public GameObject getGameObject()
	{
		return base.gameObject;
	}

	public void processData(JSONNode datalol)
	{
		Debug.Log("processed data");
		// A plot with no "pdate" is free for planting.
		if (datalol["pdate"] == null)
		{
			can = true;
		}
		else
		{
			can = false;
		}
		data = datalol;
		// Drops any checkState timer already scheduled, so new data never leaves two timers
		// running.
		CancelInvoke();
		checkState();
	}

	public void checkState()
	{
		if (data["pdate"] != null)
		{
			// Age in seconds: the current Unix time minus pdate.
			double num = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds / 1000.0 - (double)data["pdate"];
			int num2 = ((data["pday"] == null) ? 86400 : data["pday"].AsInt);
			// With the default pday, the plant is a seedling under 43200 s, a young adult under
			// 86400 s, and a tree after that.
			if (num < (double)(num2 / 2))
			{
				// Rebuilds the plant only when the stage changes, since PlantIt destroys and
				// respawns it.
				if (current != "seedling")
				{
					PlantIt(data["seed"], "seedling");
					current = "seedling";
				}
			}
			else if (num < (double)num2)
			{
				if (current != "youngAdult")
				{
					PlantIt(data["seed"], "youngAdult");
					current = "youngAdult";
				}
			}
			else
			{
				if (current != "tree")
				{
					PlantIt(data["seed"], "tree");
					current = "tree";
				}
				// One fruit for each third of pday past maturity, capped at 5. With pday 86400,
				// 57600 s past maturity gives 2.
				int num3 = Math.Min(((int)num - num2) / (num2 / 3), 5);
				Debug.Log("apple num is " + num3);
				currentPlant.GetComponent<TreesScript>().setFruit(data["fruit"], num3);
			}
			// Seconds until the next stage boundary: halves of pday while growing, thirds (fruit)
			// once a tree. With pday 86400 and an age of 30000 s, that is 43200 - 30000 = 13200 s.
			int num5 = (num < (double)num2) ? (num2 / 2) : (num2 / 3);
			int num4 = num5 - (int)num % num5;
			Debug.Log("checking next state in " + num4 + " s");
			nextChange = DateTime.UtcNow.AddSeconds(num4);
			Invoke("checkState", num4);
		}
	}

	public void PlantIt(string seed, string stage)
	{
		// Clears the previous stage's objects before the new one is spawned under inner.
		foreach (Transform item in inner.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(Library.LoadAsset("plants/" + seed + "/" + stage, typeof(GameObject)), inner.transform) as GameObject;
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject.transform.localRotation = default(Quaternion);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		TreesScript component = gameObject.GetComponent<TreesScript>();
		if (component != null)
		{
			component.setPlot(this);
		}
		EffectNameGrabber component2 = gameObject.GetComponent<EffectNameGrabber>();
		if (component2 != null)
		{
			GameObject gameObject2 = UnityEngine.Object.Instantiate(Library.LoadAsset("effects/" + component2.getEffect(), typeof(GameObject))) as GameObject;
			gameObject2.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, gameObject2.transform.position.z);
		}
		currentPlant = gameObject;
	}

	public bool canPlant()
	{
		return can;
	}

	public void planted()
	{
	}

	private void Update()
	{
	}
}
