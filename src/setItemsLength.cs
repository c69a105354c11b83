/*
 * On each press, sets the navigateButton's limitY below its limitX by an amount that grows with
 * the width of thing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
public class setItemsLength : MonoBehaviour, IPointerDownHandler {

	public GameObject thing;

	void Start () {
		
	}
	public void OnPointerDown(PointerEventData p)
	{
		// A width of 1167.95 gives limitX minus 2; widths up to 967.95 give limitX.
		GetComponent<navigateButton> ().limitY = GetComponent<navigateButton> ().limitX - Mathf.Max (0.0f, (thing.GetComponent<RectTransform> ().rect.width - 967.95f) / 100.0f);
	}
	// Update is called once per frame
	void Update () {
	}
}
