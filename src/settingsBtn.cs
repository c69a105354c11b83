/*
 * Each click hides the inner object if it is shown and shows it if it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class settingsBtn : MonoBehaviour,IPointerClickHandler {
	
	public GameObject inner;

	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	public void OnPointerClick(PointerEventData p)
	{
		inner.SetActive (!inner.activeSelf);
	}
}
