/*
 * Plays the state named animationTxt on obj's Animator once, when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class playAnim : MonoBehaviour
{
	public string animationTxt;

	public GameObject obj;

	private void Start()
	{
		obj.GetComponent<Animator>().Play(animationTxt);
	}

	private void Update()
	{
	}
}
