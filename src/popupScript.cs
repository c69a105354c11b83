/*
 * Popup that shows a picture and remembers a scene name. Open sets the sprite on shopwindow and
 * animates the popup in like popupAnimationScript, and Enter loads the stored scene. Hide fades
 * and shrinks the popup and calls disabled when the inner fade finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class popupScript : MonoBehaviour
{
	public GameObject bg;

	public GameObject inner;

	public GameObject shopwindow;

	private string currentScene = "";

	private bool enabledthing;

	private void Start()
	{
	}

	public void Hide()
	{
		bg.GetComponent<Image>().raycastTarget = false;
		inner.GetComponent<CanvasGroup>().blocksRaycasts = false;
		bg.GetComponent<Image>().DOFade(0f, 0.7f);
		// Here the end of the popup is tied to the inner fade tween completing rather than to a
		// timer.
		inner.GetComponent<CanvasGroup>().DOFade(0f, 0.7f).OnComplete(delegate
		{
			disabled();
		});
		inner.transform.DOScale(0.7f, 0.7f);
	}

	public void Open(Sprite pic, string txt)
	{
		// Stored for Enter to load.
		currentScene = txt;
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
		shopwindow.GetComponent<Image>().sprite = pic;
		bg.GetComponent<Image>().raycastTarget = true;
		inner.GetComponent<CanvasGroup>().blocksRaycasts = true;
		bg.GetComponent<Image>().DOFade(0.5f, 0.7f).ForceInit();
		inner.GetComponent<CanvasGroup>().DOFade(1f, 0.7f).ForceInit();
		inner.transform.DOScale(1f, 0.7f).SetEase(Ease.InOutBack).ForceInit();
	}

	public void Enter()
	{
		Library.LoadScene(currentScene, true);
	}

	private void disabled()
	{
		// With this component enabled, only the flag is cleared and the object stays active;
		// SetActive(false) runs only when the component is disabled.
		if (base.enabled)
		{
			enabledthing = false;
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
	}
}
