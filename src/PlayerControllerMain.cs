/*
 * Component whose Start, goTo and Update hooks all have empty bodies.
 */
using UnityEngine;

public class PlayerControllerMain : MonoBehaviour
{
	private void Start()
	{
	}

	public void goTo(float pos)
	{
	}

	private void Update()
	{
	}
}
