/*
 * Makes an item respond to a tap. A press records the item's position, and a release at the same
 * position, while mainBar.barnum is not 2, asks the player's PetHome to run a "pickup" action with
 * the item id and a world-space x target. The sprites then flash. OnPickUp and OnDrop switch the
 * body to kinematic and back, and disable and then restore the colliders that were enabled.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class pickUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, Pickable
{
	public bool isEnabled = true;

	public float destination;

	private Vector3 oldposition;

	private List<Collider2D> disabledColliders = new List<Collider2D>();

	private void Start()
	{
	}

	public void OnPointerDown(PointerEventData p)
	{
		if (isEnabled)
		{
			oldposition = base.gameObject.transform.position;
		}
	}

	public void OnPointerUp(PointerEventData p)
	{
		// An unchanged position means the item was not dragged between press and release, so the
		// release counts as a tap.
		if (isEnabled && oldposition == base.gameObject.transform.position && mainBar.barnum != 2)
		{
			// destination is an x offset in the item's local space, turned into the world x that
			// is passed to the action.
			mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().action(base.gameObject, GetComponent<itemInfo>().id, base.gameObject.transform.TransformPoint(new Vector3(destination, 0f)).x, "pickup");
			SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer obj in renderers)
			{
				// Flash: the sprites are darkened to 0.8 and then bounce back to white over 0.5 s.
				obj.color = new Color(0.8f, 0.8f, 0.8f);
				obj.DOColor(new Color(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBounce);
			}
		}
	}

	public void OnPickUp()
	{
		Rigidbody2D body = base.gameObject.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			body.isKinematic = true;
		}
		Collider2D[] colliders = base.gameObject.GetComponentsInChildren<Collider2D>();
		foreach (Collider2D collider in colliders)
		{
			if (collider.enabled)
			{
				// Only colliders that were enabled are recorded, so OnDrop leaves colliders that
				// started disabled switched off.
				disabledColliders.Add(collider);
				collider.enabled = false;
			}
		}
	}

	public void OnDrop()
	{
		Rigidbody2D body = base.gameObject.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			body.isKinematic = false;
		}
		foreach (Collider2D disabledCollider in disabledColliders)
		{
			disabledCollider.enabled = true;
		}
		// Emptied so the next pickup records a fresh set.
		disabledColliders.Clear();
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
