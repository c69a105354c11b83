/*
 * Applies a chosen color and outfit changes to the player by forwarding them to the PetSetUp on
 * the same object.
 */
using UnityEngine;

public class PlayerCustom : MonoBehaviour
{
	public GameObject playerbody;

	public int colorSet = -1;

	public GameObject bar;

	private void Start()
	{
		playerbody.GetComponent<Animator>().Play("Idle");
	}

	/// <summary>
	/// Stores c in colorSet, then passes it to PetSetUp and to the barScript on bar, so the player
	/// and the bar show the same color set.
	/// </summary>
	public void setColor(int c)
	{
		colorSet = c;
		GetComponent<PetSetUp>().setColor(c);
		bar.GetComponent<barScript>().updateColors(c);
	}

	public void changeOutfit(string type, string item)
	{
		GetComponent<PetSetUp>().changeOutfit(type, item);
	}

	public void saveChanges()
	{
	}

	private void Update()
	{
	}
}
