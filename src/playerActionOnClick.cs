/*
 * Turns a tap on this object into a player action. A press records the position, and a release at
 * the same position, while mainBar.barnum is not 2, sends this object, the configured action and
 * actiontype, and a world x target to the player's PetHome. The sprites then flash.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class playerActionOnClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public string action = "";

	public string actiontype = "anim";

	public float destination;

	private Vector3 oldposition;

	private void Start()
	{
	}

	public void OnPointerDown(PointerEventData p)
	{
		oldposition = base.gameObject.transform.position;
	}

	public void OnPointerUp(PointerEventData p)
	{
		// Equal positions mean no drag happened; unlike pickUp, there is no isEnabled switch here.
		if (oldposition == base.gameObject.transform.position && mainBar.barnum != 2)
		{
			// destination is a local x offset turned into the world x of the target.
			mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().action(base.gameObject, action, base.gameObject.transform.TransformPoint(new Vector3(destination, 0f)).x, actiontype);
			SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer obj in renderers)
			{
				obj.color = new Color(0.8f, 0.8f, 0.8f);
				obj.DOColor(new Color(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBounce);
			}
		}
	}

	private void OnMouseDown()
	{
	}

	private void OnMouseUp()
	{
	}

	private void Update()
	{
	}
}
