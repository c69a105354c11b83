/*
 * Shows a plant growing on a plot from JSON data. processData stores the data, marks the plot
 * plantable only when "pdate" is absent, cancels pending timers and calls checkState. checkState
 * treats pdate as a Unix time in seconds, picks the seedling, youngAdult or tree stage from the
 * age and the "pday" cycle (86400 s by default), and sets the fruit count once the plant is a
 * tree. It then schedules itself for the next stage boundary. PlantIt replaces whatever sits under
 * inner with the prefab for that stage.
 */
using System;
using SimpleJSON;
using UnityEngine;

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

	public void processData(JSONNode newData)
	{
		Debug.Log("processed data");
		// A plot with no pdate holds nothing, so it can accept a seed.
		if (newData["pdate"] == null)
		{
			can = true;
		}
		else
		{
			can = false;
		}
		data = newData;
		// Drops any checkState scheduled from earlier data, so only the timer for the new data
		// stays pending.
		CancelInvoke();
		checkState();
	}

	public void checkState()
	{
		if (data["pdate"] != null)
		{
			// Age is the current Unix time in seconds minus the planting time in pdate.
			double age = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds / 1000.0 - (double)data["pdate"];
			int cycleLength = ((data["pday"] == null) ? 86400 : data["pday"].AsInt);
			// The seedling stage covers the first half of the cycle: with pday 86400, ages under
			// 43200 s.
			if (age < cycleLength / 2)
			{
				// Comparing with current stops the same stage prefab from being rebuilt on every
				// check.
				if (current != "seedling")
				{
					PlantIt(data["seed"], "seedling");
					current = "seedling";
				}
			}
			else if (age < cycleLength)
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
				// One fruit for each third of the cycle past maturity, capped at 5: with pday
				// 86400 and age 120000, (120000 − 86400) / 28800 = 1.
				int fruitCount = Math.Min(((int)age - cycleLength) / (cycleLength / 3), 5);
				Debug.Log("apple num is " + fruitCount);
				currentPlant.GetComponent<TreesScript>().setFruit(data["fruit"], fruitCount);
			}
			// Seconds until the next stage boundary: halves of pday while growing, thirds (fruit)
			// once a tree. With pday 86400 and an age of 30000 s, that is 43200 - 30000 = 13200 s.
			int stageLength = (age < cycleLength) ? (cycleLength / 2) : (cycleLength / 3);
			int secondsLeft = stageLength - (int)age % stageLength;
			Debug.Log("checking next state in " + secondsLeft + " s");
			nextChange = DateTime.UtcNow.AddSeconds(secondsLeft);
			Invoke("checkState", secondsLeft);
		}
	}

	public void PlantIt(string seed, string stage)
	{
		// Removes the previous stage's objects under inner before the new stage is placed.
		foreach (Transform item in inner.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		// Prefab path is "plants/<seed>/<stage>", parented to inner and reset to local origin,
		// identity scale and default rotation.
		GameObject plant = UnityEngine.Object.Instantiate(Library.LoadAsset("plants/" + seed + "/" + stage, typeof(GameObject)), inner.transform) as GameObject;
		plant.transform.localPosition = new Vector3(0f, 0f, 0f);
		plant.transform.localRotation = default(Quaternion);
		plant.transform.localScale = new Vector3(1f, 1f, 1f);
		TreesScript tree = plant.GetComponent<TreesScript>();
		if (tree != null)
		{
			// Trees get a reference back to this plot.
			tree.setPlot(this);
		}
		EffectNameGrabber effectName = plant.GetComponent<EffectNameGrabber>();
		if (effectName != null)
		{
			// An optional effect is spawned at the plot's x and y, keeping the prefab's own z.
			GameObject effect = UnityEngine.Object.Instantiate(Library.LoadAsset("effects/" + effectName.getEffect(), typeof(GameObject))) as GameObject;
			effect.transform.position = new Vector3(transform.position.x, transform.position.y, effect.transform.position.z);
		}
		currentPlant = plant;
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
