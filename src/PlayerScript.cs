/*
 * Drives an auto-running player. FixedUpdate moves it right while running, and Update turns a tap
 * or click into starting the run, jumping or pressing a banana under the pointer. Boost and Fell
 * change speed through DOTween tweens that write moveSpeed via setMoveSpeed. Fell and removeFall
 * bracket a fall through the Falls counter, which blocks jumping until it drops back to zero.
 * Start publishes the instance through the static player and script fields and makes it the camera
 * target.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
	public float moveSpeedRecover = 4f;

	public GameObject playerBody;

	public float moveSpeedStart = 4f;

	public float moveSpeed = 4f;

	public bool running = true;

	public bool canJump = true;

	public bool canJumpGen = true;

	public float Jump_Power = 300f;

	/// <summary>
	/// Assigned in Start together with script, so both are null until this component has started.
	/// </summary>
	public static GameObject player;

	public string animState = "none";

	public float extraSpeed;

	public static PlayerScript script;

	/// <summary>
	/// Jumping is allowed only while this is zero.
	/// </summary>
	public int onSpeedPads;

	/// <summary>
	/// Number of falls still in progress: Fell adds one and the matching removeFall takes it away.
	/// </summary>
	public int Falls;

	public GameObject shadow;

	private void Start()
	{
		player = base.gameObject;
		script = this;
		CameraScript.Target = player;
		playerBody.GetComponent<Animator>().Play("Anim11");
	}

	public void spawnWater(float y)
	{
		// The drop appears at the player's current x and at the height given by the caller.
		GameObject obj = Object.Instantiate(Library.LoadAsset("waterdrop", typeof(GameObject))) as GameObject;
		obj.transform.position = new Vector3(base.transform.position.x, y, 0f);
	}

	public void Boost(float charge)
	{
		playerBody.GetComponent<Animator>().CrossFade("BoostedRun", 0.2f);
		GameObject obj = Object.Instantiate(Library.LoadAsset("smokeeffect", typeof(GameObject))) as GameObject;
		obj.transform.position = new Vector3(base.transform.position.x, base.transform.position.y - 1.3f, 0f);
		// Speed jumps to moveSpeed+charge and eases back to moveSpeedStart. The duration grows with
		// charge: charge 6 gives 2 s.
		DOTween.To(setMoveSpeed, moveSpeed + charge, moveSpeedStart, 1f + charge / 6f);
	}

	public void Fell(float fallTime)
	{
		// After a fall, the recovery tween and later boosts ease back to moveSpeedRecover rather
		// than to the speed that had built up.
		moveSpeedStart = moveSpeedRecover;
		Falls++;
		// Face and outfit go back to normal after fallTime/1.3, about 3.08 s for fallTime 4,
		// before the speed recovery ends at 4 s.
		Invoke("removeFall", fallTime / 1.3f);
		// Slows to 1 over fallTime/4, waits fallTime/4, then recovers over fallTime/2. With fallTime 4 that is 1 s, 1
		// s and 2 s.
		DOTween.To(setMoveSpeed, moveSpeed, 1f, fallTime / 4f).SetEase(Ease.InCubic).OnComplete(delegate
		{
			DOTween.To(setMoveSpeed, moveSpeed, moveSpeedStart, fallTime * 2f / 4f).SetEase(Ease.OutCubic).SetDelay(fallTime / 4f)
				.OnComplete(delegate
				{
				});
		});
		playerBody.GetComponent<Animator>().CrossFade("FallAnim", 0.1f);
		playerBody.GetComponent<Animator>().Play("facePain");
		// The pain face and outfit stay until removeFall calls refreshOutfit.
		GetComponent<PetSetUp>().updateOutfit("eye", "eyepain", playerBody);
		GetComponent<PetSetUp>().updateOutfit("mouth", "mouthpain", playerBody);
		animState = "FallAnim";
	}

	private void removeFall()
	{
		Falls--;
		playerBody.GetComponent<Animator>().Play("faceNormal");
		GetComponent<PetSetUp>().refreshOutfit();
	}

	public void setMoveSpeed(float a)
	{
		moveSpeed = a;
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider.CompareTag("Blocks"))
		{
			canJump = true;
			// Only a landing after a jump switches back to the run animation; landing during
			// FallAnim keeps the fall animation.
			if (animState == "JumpAnim")
			{
				playerBody.GetComponent<Animator>().CrossFade("AnimRun", 0.3f);
				animState = "AnimRun";
			}
		}
	}

	private void Update()
	{
		// The shadow follows only the player's x and keeps its own height.
		shadow.transform.position = new Vector2(base.transform.position.x, shadow.transform.position.y);
		// While stopped, the first press only starts the run; the return keeps that same press
		// from also causing a jump.
		if ((Input.touchCount > 0 && Input.touches[Input.touchCount - 1].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
		{
			if (!running)
			{
				running = true;
				playerBody.GetComponent<Animator>().CrossFade("AnimRun", 0.3f);
				animState = "AnimRun";
				return;
			}
		}
		if ((Input.touchCount > 0 && Input.touches[Input.touchCount - 1].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
		{
			// A jump needs ground contact, no fall in progress, canJumpGen set, no speed pad
			// underneath, a running player, and no banana under the pointer.
			if (canJump && Falls == 0 && canJumpGen && onSpeedPads == 0 && running && ((CastRay().collider != null && CastRay().collider.gameObject.tag != "banana") || CastRay().collider == null))
			{
				playerBody.GetComponent<Animator>().CrossFade("JumpAnim", 0.2f);
				animState = "JumpAnim";
				canJump = false;
				GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, Jump_Power));
			}
		}
		if ((Input.touchCount > 0 && Input.touches[Input.touchCount - 1].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
		{
			// A press on a banana goes to its bananamouse instead of making the player jump.
			if (running && CastRay().collider != null && CastRay().collider.gameObject.tag == "banana")
			{
				CastRay().collider.gameObject.GetComponent<bananamouse>().mousedown();
			}
		}
		if (running)
		{
			// Animation speed is half the move speed: moveSpeed 4 gives runSpeed 2.
			playerBody.GetComponent<Animator>().SetFloat("runSpeed", moveSpeed / 2f);
		}
	}

	public bool canUseSpeed()
	{
		return true;
	}

	/// <summary>
	/// Casts a 2D ray from the main camera through the pointer's screen position; with no hit the
	/// result has a null collider, which the callers in Update test.
	/// </summary>
	private RaycastHit2D CastRay()
	{
		Vector3 mousePosition = Input.mousePosition;
		mousePosition.z = -10f;
		Ray ray = Camera.main.ScreenPointToRay(mousePosition);
		RaycastHit2D raycastHit2D = Physics2D.Raycast(ray.origin, ray.direction, float.PositiveInfinity);
		if (raycastHit2D)
		{
			return raycastHit2D;
		}
		return default(RaycastHit2D);
	}

	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime is the fixed step. Both speeds grow by 0.001 per step, so
	/// tweens that ease back to moveSpeedStart end at the raised speed.
	/// </summary>
	private void FixedUpdate()
	{
		if (running)
		{
			moveSpeedStart += 0.001f;
			moveSpeed += 0.001f;
			// Each step moves 0.7 × (moveSpeed + extraSpeed) × step: with speed 4, no extra speed
			// and a 0.02 s step, that is 0.056 units.
			base.transform.Translate(Vector3.right * Time.deltaTime * (moveSpeed + extraSpeed) * 0.7f);
		}
	}
}
