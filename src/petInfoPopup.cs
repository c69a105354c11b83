/*
 * Holds a two-way gender choice for a pet info popup: currentGender is 1 for male and 0 for
 * female, and the button of the current choice is made non-interactable so only the other one can
 * be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using WebSocketSharp;

public class petInfoPopup : MonoBehaviour
{

	public int currentGender = 1;
	public GameObject malebtn;
	public GameObject femalebtn;

	void Start()
	{

	}

	public void setMale()
	{
		// Choosing the gender already set returns early and leaves both buttons unchanged.
		if (currentGender == 1)
		{
			return;
		}
		currentGender = 1;
		malebtn.GetComponent<Button>().interactable = false;
		femalebtn.GetComponent<Button>().interactable = true;
	}

	public void setFemale()
	{
		if (currentGender == 0)
		{
			return;
		}
		currentGender = 0;
		malebtn.GetComponent<Button>().interactable = true;
		femalebtn.GetComponent<Button>().interactable = false;
	}

	void Update()
	{

	}
}
