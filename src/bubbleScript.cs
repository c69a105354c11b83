/*
 * Pushes a bubble in a random direction on Start. After timeout seconds it fades every child
 * sprite and destroys the bubble one second later.
 */
using DG.Tweening;
using UnityEngine;

public class bubbleScript : MonoBehaviour
{
    public float speed = 20f;
    public float timeout = 1f;
    private float counter;
    private bool destroyed;

    private void Start()
    {
        // Each axis is random from -1 to just under 1, normalized so the force magnitude is speed.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-180, 180) / 180f, Random.Range(-180, 180) / 180f).normalized * speed);
    }

    private void Update()
    {
        counter += Time.deltaTime;
        if (counter > timeout && !destroyed)
        {
            // The flag makes the fade and destroy run once.
            destroyed = true;
            foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.DOFade(0f, 1f);
            }
            Object.Destroy(base.gameObject, 1f);
        }
    }
}
