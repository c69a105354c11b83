/*
 * Spawns a random effect from effects at a random point from positions, repeating after a random
 * delay between start and end seconds for as long as autoStart is set.
 */
using UnityEngine;

public class randomEffects : MonoBehaviour
{
	public string[] effects;

	public Transform[] positions;

	public bool autoStart = true;

	public int start = 3;

	public int end = 6;

	private void Start()
	{
		if (autoStart)
		{
			// The int overload of Random.Range excludes end: start 3 and end 6 give 3, 4 or 5
			// seconds.
			Invoke("spawnOne", Random.Range(start, end));
		}
	}

	public void spawnOne()
	{
		MainFunctions.spawnEffect(effects[Random.Range(0, effects.Length)], positions[Random.Range(0, positions.Length)].position);
		if (autoStart)
		{
			Invoke("spawnOne", Random.Range(start, end));
		}
	}

	private void Update()
	{
	}
}
