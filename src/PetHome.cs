/*
 * Moves a pet left or right toward a target x, chooses its walk, run and idle clips, and carries
 * out actions on room objects once it gets there. goTo and action set destination and dir and
 * start Walk or Run. FixedUpdate then steps the position each physics tick until the target is
 * reached or passed, calls Idle, and fires any pending Action through doAction. Clip names are
 * reloaded from clothing props after an outfit change, and switch to pickup variants while an item
 * is held. A chat bubble fades out after a delay, the player's own pet sends its moves and actions
 * as messages while in a room, and mainBar.barnum being 2 cancels movement and pending actions.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using WebSocketSharp;

public class PetHome : MonoBehaviour, IPointerClickHandler
{
	public GameObject playerbody = null;

	/// <summary>
	/// Pending action name; "none" means nothing is pending, otherwise FixedUpdate runs doAction
	/// when the pet stops.
	/// </summary>
	private string Action = "none";

	/// <summary>
	/// Selects the branch taken in doAction's switch.
	/// </summary>
	private string ActionType = "none";

	public bool moving = false;

	public string anim = "Idle";

	private GameObject ActionObject = null;

	public string walkAnim = "walk";

	public string runAnim = "AnimRun";

	public string idleAnim = "Idle";

	/// <summary>
	/// Multiplies walkSpeed for the per-tick step: Walk sets 1 and Run sets 3, so a run moves 0.025
	/// * 3 = 0.075 units per FixedUpdate.
	/// </summary>
	public int speedMult = 1;

	/// <summary>
	/// Target x; FixedUpdate stops once x reaches it going right or falls to it going left.
	/// </summary>
	private float destination = 0f;

	/// <summary>
	/// 0 idle, 1 walk, 2 run; updateAnimFix uses it to replay the current state with new clip
	/// names.
	/// </summary>
	public int animint = 0;

	public bool isMe = false;

	public float walkSpeed = 0.025f;

	public SortingGroup sortingGroup = null;

	public Transform hand1 = null;

	public Transform hand2 = null;

	public GameObject pickedUp = null;

	/// <summary>
	/// Parent the held item had before pickup, restored by unPickUp.
	/// </summary>
	public Transform pickedUpParent = null;

	public GameObject clickPlayer = null;

	/// <summary>
	/// Sign of movement (+1 right, -1 left), also applied to localScale.x to mirror the sprite.
	/// </summary>
	private int dir = 1;

	private GameObject chatbubble = null;

	private void Awake()
	{
		// The parameterless updateAnims is the overload that fits this listener, so an outfit
		// change while an item is held keeps the pickup clips.
		GetComponent<PetSetUp>().outfitRefreshed.AddListener(updateAnims);
	}

	public void OnPointerClick(PointerEventData p)
	{
		// Clicking your own pet drops the held item and replays the current state with refreshed
		// clips.
		if (isMe)
		{
			Debug.Log("nigga");
			unPickUp(true);
		}
	}

	public void addChat(string text)
	{
		// An existing bubble cancels its pending removal, gets a fresh 3 s timer and the appended
		// text, and slides back down and fades in if it had started leaving.
		if (chatbubble != null)
		{
			CancelInvoke("remChat");
			CancelInvoke("selfDestruct");
			Invoke("remChat", 3f);
			chatbubble.GetComponent<chatBubble>().addText(text);
			if (chatbubble.transform.position.y != base.transform.position.y + 0.7f)
			{
				chatbubble.transform.DOMoveY(base.transform.position.y + 0.7f, 0.5f);
				chatbubble.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
			}
		}
		else
		{
			// A new bubble rises 0.7 units while fading in from 0, and stays 4 s plus 0.1 s per
			// character, e.g. 6 s for 20 characters.
			GameObject bubble = MainFunctions.spawnPopup("cBubble", base.transform, base.transform.position);
			bubble.transform.DOMoveY(base.transform.position.y + 0.7f, 0.5f);
			bubble.GetComponent<CanvasGroup>().alpha = 0f;
			bubble.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
			chatbubble = bubble;
			chatbubble.GetComponent<chatBubble>().setText(text);
			Invoke("remChat", 4f + text.Length * 0.1f);
		}
	}

	public void remChat()
	{
		if (chatbubble != null)
		{
			// Slides up to 1 unit above the pet and fades over 0.5 s; selfDestruct runs once the
			// tween ends.
			chatbubble.transform.DOMoveY(base.transform.position.y + 1f, 0.5f);
			chatbubble.GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
			Invoke("selfDestruct", 0.5f);
		}
	}

	public void selfDestruct()
	{
		UnityEngine.Object.Destroy(chatbubble);
		chatbubble = null;
	}

	private void Start()
	{
		playerbody.GetComponent<Animator>().Play(idleAnim);
		anim = idleAnim;
		animint = 0;
	}

	/// <summary>
	/// Null arguments keep the current clip; the animator is not replayed here.
	/// </summary>
	public void setAnims(string walk, string run = null, string idle = null)
	{
		if (walk != null)
		{
			walkAnim = walk;
		}
		if (run != null)
		{
			runAnim = run;
		}
		if (idle != null)
		{
			idleAnim = idle;
		}
	}

	public void Idle(float time = 0.1f)
	{
		playerbody.GetComponent<Animator>().CrossFade(idleAnim, time);
		anim = idleAnim;
		// Clearing moving is what stops FixedUpdate and lets it fire a pending action.
		moving = false;
		animint = 0;
	}

	public void updateAnims()
	{
		// Skipped while holding an item so the pickup clips are not overwritten.
		if (pickedUp == null)
		{
			StartCoroutine(updateAnimFix());
		}
	}

	public void updateAnims(bool should = true)
	{
		StartCoroutine(updateAnimFix(should));
	}

	private IEnumerator updateAnimFix(bool update = true)
	{
		// Waits until the end of the frame before reading the clothing under backChild.
		yield return new WaitForEndOfFrame();
		Debug.Log(GetComponent<PetSetUp>().backChild.transform.childCount);
		ClothesPropreties clothesProps = GetComponent<PetSetUp>().backChild.GetComponentInChildren<ClothesPropreties>();
		if (clothesProps != null)
		{
			Debug.Log("nigga 1" + update);
			// The string "null" from the clothing props means keep the current clip.
			if (clothesProps.WalkAnim() != "null")
			{
				walkAnim = clothesProps.WalkAnim();
			}
			if (clothesProps.RunAnim() != "null")
			{
				runAnim = clothesProps.RunAnim();
			}
			if (clothesProps.IdleAnim() != "null")
			{
				idleAnim = clothesProps.IdleAnim();
				if (animint == 0 && update)
				{
					Idle();
				}
			}
		}
		else
		{
			Debug.Log("nigga 2");
			// With no clothing props the default clip names come back.
			walkAnim = "walk";
			runAnim = "AnimRun";
			idleAnim = "Idle";
		}
		// Replays the state recorded in animint so the animator switches to the new clip names.
		if (update)
		{
			if (animint == 0)
			{
				Idle();
			}
			else if (animint == 1)
			{
				Walk();
			}
			else if (animint == 2)
			{
				Run();
			}
		}
	}

	public void Walk()
	{
		anim = walkAnim;
		speedMult = 1;
		animint = 1;
		playerbody.GetComponent<Animator>().CrossFade(anim, 0.1f);
		moving = true;
	}

	public void Run()
	{
		anim = runAnim;
		speedMult = 3;
		playerbody.GetComponent<Animator>().CrossFade(anim, 0.1f);
		animint = 2;
		moving = true;
		// Running also sets the animator's runSpeed parameter to 1.
		playerbody.GetComponent<Animator>().SetFloat("runSpeed", 1f);
	}

	public void goTo(float pos)
	{
		// Ignored while mainBar.barnum is 2.
		if (!(mainBar.barnum == 2))
		{
			// Resets the draw order raised by a "bedsit" action and drops any pending action.
			sortingGroup.sortingOrder = 1500;
			Action = "none";
			ActionType = "none";
			ActionObject = null;
			if (!(Mathf.Abs(base.gameObject.transform.position.x - pos) > 0.5f))
			{
				return;
			}
			if (!moving)
			{
				// E.g. from x = 0 to pos = 5 the distance is 5 > 3, so the pet runs; to pos = 2 it
				// walks.
				if (Mathf.Abs(base.gameObject.transform.position.x - pos) > 3f)
				{
					Run();
				}
				else
				{
					Walk();
				}
			}
			destination = pos;
			// A walking pet given a target over 3 units away switches to running; a running pet
			// given a near target keeps running.
			if (anim == walkAnim && Mathf.Abs(base.gameObject.transform.position.x - pos) > 3f)
			{
				Run();
			}
			if (base.gameObject.transform.position.x < pos)
			{
				dir = 1;
				base.gameObject.transform.localScale = new Vector3(Mathf.Abs(base.gameObject.transform.localScale.x) * dir, base.gameObject.transform.localScale.y, base.gameObject.transform.localScale.z);
			}
			else
			{
				dir = -1;
				base.gameObject.transform.localScale = new Vector3(Mathf.Abs(base.gameObject.transform.localScale.x) * dir, base.gameObject.transform.localScale.y, base.gameObject.transform.localScale.z);
			}
		}
	}

	/// <summary>
	/// Repeating the same "anim" action on the same object is ignored, so clicking a seat twice
	/// does not restart it. Targets within 0.5 units act at once, stopping a walk; farther ones are
	/// reached first, running beyond 3 units.
	/// </summary>
	public void action(GameObject actionGo, string action, float pos, string type = "anim")
	{
		if (!(Action == action && ActionObject == actionGo && type == "anim"))
		{
			Action = action;
			ActionType = type;
			ActionObject = actionGo;
			if (Mathf.Abs(base.gameObject.transform.position.x - pos) > 0.5f)
			{
				if (!moving)
				{
					if (Mathf.Abs(base.gameObject.transform.position.x - pos) > 3f)
					{
						Run();
					}
					else
					{
						Walk();
					}
					moving = true;
				}
				destination = pos;
				if (anim == walkAnim && Mathf.Abs(base.gameObject.transform.position.x - pos) > 3f)
				{
					Run();
				}
				// Sends the destination in hundredths, floored: 2.347 becomes 234 and -1.234
				// becomes -124.
				if (MainFunctions.isInRoom() && isMe)
				{
					ShopHandler.main.cRoom.createMsg(10u).SetString("pm").SetInt((int)Mathf.Floor(destination * 100f))
						.Send();
				}
				if (base.gameObject.transform.position.x < pos)
				{
					dir = 1;
					base.gameObject.transform.localScale = new Vector3(Mathf.Abs(base.gameObject.transform.localScale.x) * dir, base.gameObject.transform.localScale.y, base.gameObject.transform.localScale.z);
				}
				else
				{
					dir = -1;
					base.gameObject.transform.localScale = new Vector3(Mathf.Abs(base.gameObject.transform.localScale.x) * dir, base.gameObject.transform.localScale.y, base.gameObject.transform.localScale.z);
				}
			}
			else
			{
				// A pet walking elsewhere stops here, so the action does not fire again on arrival.
				if (moving)
				{
					Idle();
				}
				destination = pos;
				doAction(ActionObject, Action, ActionType);
			}
		}
	}

	/// <summary>
	/// Waits currentTime minus time seconds, then idles.
	/// </summary>
	private IEnumerator WaitThenIdle(float currentTime, float time)
	{
		yield return new WaitForSeconds(currentTime - time);
		Idle();
	}

	/// <summary>
	/// After 0.35 s, if the animator has entered the action's state, Idle is scheduled for the end
	/// of its clip; otherwise the pet stays in whatever state it is in.
	/// </summary>
	private IEnumerator DoAnim(string action, float time)
	{
		yield return new WaitForSeconds(time);
		AnimatorStateInfo currentAnimatorStateInfo = playerbody.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		Debug.Log(currentAnimatorStateInfo.IsName(action));
		// Fraction of the current loop played: a 2 s clip at normalizedTime 1.25 gives 0.25, so
		// the wait is 2 - 0.5 = 1.5 s.
		float playedFraction = currentAnimatorStateInfo.normalizedTime % 1f;
		if (currentAnimatorStateInfo.IsName(action))
		{
			// Waits out the rest of the clip: its length less the part already played.
			StartCoroutine(WaitThenIdle(currentAnimatorStateInfo.length, playedFraction * currentAnimatorStateInfo.length));
		}
	}

	/// <summary>
	/// Only records the item and its parent; pickUp attaches it to the hand. A held item is dropped
	/// first without replaying the animator.
	/// </summary>
	public void setPickUp(GameObject Item)
	{
		if (pickedUp != null)
		{
			unPickUp(update: false);
		}
		pickedUpParent = Item.transform.parent;
		pickedUp = Item;
	}

	public void eatIt()
	{
		// Sends "eat" with the held item's id, hides the item and drops it; pickedUp must be set.
		Message message = new Message(new byte[10 + Action.Length + 8]);
		message.bytes[0] = Message.HEADER_SESSION;
		message.SetString("eat").SetString(pickedUp.GetComponent<itemInfo>().id);
		NodeIOClient.Socket.Send(message.GetBuffer());
		pickedUp.SetActive(value: false);
		unPickUp(update: false);
	}

	public void pickUp()
	{
		Debug.Log("trying to pickup " + pickedUp);
		if (pickedUp != null)
		{
			// Keeps the item's world rotation by reusing it as the local rotation under hand2,
			// then slides it to the hand's origin over 0.2 s.
			Vector3 worldRotation = pickedUp.transform.eulerAngles;
			setAnims("walkAnimPickup", "runAnimPickup", "IdlePickup");
			clickPlayer.SetActive(value: true);
			pickedUp.transform.parent = hand2;
			pickedUp.transform.localEulerAngles = worldRotation;
			pickedUp.transform.DOLocalMove(Vector3.zero, 0.2f);
			Pickable pickable = pickedUp.GetComponent<Pickable>();
			if (pickable != null)
			{
				pickable.OnPickUp();
			}
		}
	}

	public void unPickUp(bool update = false)
	{
		if (pickedUp != null)
		{
			// Mirrors pickUp: the rotation under the hand becomes the world rotation under the old
			// parent.
			Vector3 localEulerAngles = pickedUp.transform.localEulerAngles;
			pickedUp.transform.parent = pickedUpParent;
			clickPlayer.SetActive(value: false);
			pickedUp.transform.eulerAngles = localEulerAngles;
			// The bool overload always reloads the clip names and replays the animator only when
			// update is true.
			updateAnims(update);
			Pickable pickable = pickedUp.GetComponent<Pickable>();
			if (pickable != null)
			{
				pickable.OnDrop();
			}
			pickedUp = null;
			pickedUpParent = null;
		}
	}

	public void doAction(GameObject actionGo, string action, string actionType = "anim")
	{
		// The message reads the fields Action, ActionType and ActionObject; the callers here pass
		// those same fields as arguments.
		if (MainFunctions.isInRoom() && isMe)
		{
			itemInfo info = ActionObject.GetComponent<itemInfo>();
			string val = "";
			if (info != null)
			{
				val = info.id;
			}
			// Sends item id (empty without itemInfo), action name, destination in hundredths and
			// type.
			ShopHandler.main.cRoom.createMsg(200u).SetString("a").SetString(val)
				.SetString(Action)
				.SetInt((int)Mathf.Floor(destination * 100f))
				.SetString(ActionType)
				.Send();
		}
		switch (ActionType)
		{
		case "anim":
			actionGo.GetComponent<Animator>().CrossFade(action, 0.1f);
			playerbody.GetComponent<Animator>().CrossFade(action, 0.1f);
			if (action == "bedsit")
			{
				// Draws the pet one step above the seat; goTo puts it back to 1500.
				sortingGroup.sortingOrder = actionGo.GetComponent<SortingGroup>().sortingOrder + 1;
			}
			break;
		case "anim2":
			actionGo.GetComponent<Animator>().CrossFade(action, 0.1f);
			playerbody.GetComponent<Animator>().CrossFade(action, 0.1f);
			StartCoroutine(DoAnim(action, 0.35f));
			break;
		case "open":
		{
			if (houseSetUp.main.roomItems.ContainsKey(action))
			{
				houseSetUp.main.roomItems[action].GetComponent<openPackage>().OnOpen();
			}
			Message message = new Message(new byte[10 + Action.Length + 8]);
			message.bytes[0] = Message.HEADER_SESSION;
			message.SetString("op").SetString(action);
			// Only the player's own pet asks the server; other players' pets replay the action here.
			if (isMe) NodeIOClient.Socket.Send(message.GetBuffer());
			break;
		}
		case "anim_anim":
			if (houseSetUp.main.roomItems.ContainsKey(action))
			{
				// Toggles the room item keyed by the action name.
				houseSetUp.main.roomItems[action].GetComponent<OpenCheckOnClick>().OnSwitch();
			}
			break;
		case "pickup":
			// The item is attached to the hand only when pickUp is called.
			setPickUp(actionGo);
			playerbody.GetComponent<Animator>().CrossFade("AnimPickup", 0.1f);
			break;
		case "eat":
			setPickUp(actionGo);
			playerbody.GetComponent<Animator>().CrossFade("eatanim", 0.1f);
			break;
		case "light":
			// Toggles the house light and the matching switch item.
			houseSetUp.main.switchLight();
			if (houseSetUp.main.roomItems.ContainsKey(action))
			{
				houseSetUp.main.roomItems[action].GetComponent<lightSwitch>().OnSwitch();
			}
			break;
		case "gen":
		{
			if (houseSetUp.main.roomItems.ContainsKey(action))
			{
				houseSetUp.main.roomItems[action].GetComponent<openPackage>().OnOpen();
			}
			Message message = new Message(new byte[10 + Action.Length + 8]);
			message.bytes[0] = Message.HEADER_SESSION;
			message.SetString("gen").SetString(action);
			// Only the player's own pet asks the server; other players' pets replay the action here.
			if (isMe) NodeIOClient.Socket.Send(message.GetBuffer());
			break;
		}
		}
	}

	private void Update()
	{
		// Opening bar 2 idles the pet and drops the pending action so nothing fires later.
		if (Action != "none" && mainBar.barnum == 2)
		{
			Idle();
			Action = "none";
			ActionType = "none";
		}
	}

	private void FixedUpdate()
	{
		if (!moving)
		{
			return;
		}
		if (mainBar.barnum == 2)
		{
			Idle();
		}
		else
		{
			// The pet can overshoot by up to one step: at x = 4.98 with target 5, a run step of
			// 0.075 lands on 5.055, and the next tick idles.
			if (dir == 1)
			{
				if (base.gameObject.transform.position.x >= destination)
				{
					Idle();
				}
				else
				{
					base.gameObject.transform.position = new Vector3(base.gameObject.transform.position.x + dir * walkSpeed * speedMult, base.gameObject.transform.position.y, base.gameObject.transform.position.z);
				}
			}
			else if (base.gameObject.transform.position.x <= destination)
			{
				Idle();
			}
			else
			{
				base.gameObject.transform.position = new Vector3(base.gameObject.transform.position.x + dir * walkSpeed * speedMult, base.gameObject.transform.position.y, base.gameObject.transform.position.z);
			}
			// moving is false here only if Idle ran this tick, so the pending action fires once,
			// on arrival.
			if (!moving && Action != "none")
			{
				doAction(ActionObject, Action, ActionType);
			}
		}
	}
}
