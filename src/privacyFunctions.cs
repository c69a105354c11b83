/*
 * Privacy prompt panel. Start publishes the instance as main. Open fades it in and slides it from
 * y −40 to −88. Accept reports acceptance to LoginManager and closes. Close reverses the slide and
 * fade, then destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class privacyFunctions : MonoBehaviour
{
	public static privacyFunctions main;

	private void Start()
	{
		main = this;
	}

	public void Open()
	{
		GetComponent<CanvasGroup>().alpha = 0f;
		GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
		GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -40f, 0f);
		GetComponent<RectTransform>().DOAnchorPosY(-88f, 0.5f, snapping: false);
	}

	public void Accept()
	{
		LoginManager.main.acceptedRegister();
		Close();
	}

	public void Close()
	{
		GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
		GetComponent<RectTransform>().DOAnchorPosY(-40f, 0.5f, snapping: false);
		// Destruction waits the same 0.5 s that the closing tweens take.
		Invoke("destroyParent", 0.5f);
	}

	public void destroyParent()
	{
		Object.Destroy(base.gameObject);
	}

	private void Update()
	{
	}
}
