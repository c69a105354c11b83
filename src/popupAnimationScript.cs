/*
 * Animated popup. Open activates the object, fades bg to half alpha and inner to full alpha, and
 * scales inner up to 1 over 0.7 s. Hide turns off input, fades both out, shrinks inner to 0.7, and
 * deactivates the object after 0.7 s through an Invoke of disabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class popupAnimationScript : MonoBehaviour
{
	public GameObject bg;

	public GameObject inner;

	private bool enabledthing;

	private void Start()
	{
	}

	public void Hide()
	{
		// Input is switched off first, so the popup stops catching clicks while it fades.
		bg.GetComponent<Image>().raycastTarget = false;
		inner.GetComponent<CanvasGroup>().blocksRaycasts = false;
		bg.GetComponent<Image>().DOFade(0f, 0.7f);
		inner.GetComponent<CanvasGroup>().DOFade(0f, 0.7f);
		Invoke("disabled", 0.7f);
		inner.transform.DOScale(0.7f, 0.7f);
	}

	public void Open()
	{
		// The starting look is reset only when the object is inactive, so reopening during a Hide
		// continues from the current alpha and scale.
		if (!base.gameObject.activeSelf)
		{
			bg.GetComponent<Image>().raycastTarget = false;
			inner.GetComponent<CanvasGroup>().blocksRaycasts = false;
			bg.GetComponent<Image>().color = new Color(bg.GetComponent<Image>().color.r, bg.GetComponent<Image>().color.g, bg.GetComponent<Image>().color.b, 0f);
			inner.GetComponent<CanvasGroup>().alpha = 0f;
			inner.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		}
		enabledthing = true;
		base.gameObject.SetActive(true);
		bg.GetComponent<Image>().raycastTarget = true;
		inner.GetComponent<CanvasGroup>().blocksRaycasts = true;
		// Cancels a pending disabled call from a Hide in progress, so the reopened popup is not
		// deactivated.
		CancelInvoke();
		bg.GetComponent<Image>().DOFade(0.5f, 0.7f).ForceInit();
		inner.GetComponent<CanvasGroup>().DOFade(1f, 0.7f).ForceInit();
		inner.transform.DOScale(1f, 0.7f).SetEase(Ease.InOutBack).ForceInit();
	}

	private void disabled()
	{
		// Deactivates only when this component is enabled.
		if (base.enabled)
		{
			enabledthing = false;
			base.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
	}
}
