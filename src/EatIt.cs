/*
 * Makes an item tappable as food and suspendable while picked up. A tap is a press and release
 * with no change of position in between, while mainBar.barnum is not 2. In the MainMenu scene a
 * tap asks the player's PetHome to come and eat the item, and in any scene it flashes the sprites.
 * OnPickUp and OnDrop work as a pair through disabledColliders: pickup freezes physics and
 * switches colliders off, and drop restores exactly those.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

public class EatIt : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, Pickable
{
    /// <summary>
    /// Local x offset from this object; OnPointerUp turns it into the world x passed to
    /// PetHome.action.
    /// </summary>
    public float destination;

    List<Collider2D> disabledColliders = new List<Collider2D>();

    Vector3 oldposition;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void OnPointerDown(PointerEventData p)
    {
        oldposition = this.gameObject.transform.position;
    }

    public void OnPointerUp(PointerEventData p)
    {
        // This is an exact Vector3 equality, so any movement between press and release, such as a
        // drag, cancels the tap.
        if (oldposition == this.gameObject.transform.position && mainBar.barnum != 2)
        {
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().action(this.gameObject, this.GetComponent<itemInfo>().id, this.gameObject.transform.TransformPoint(new Vector3(destination, 0)).x, "eat");
            }

            SpriteRenderer[] renders = this.GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer render in renders)
            {
                // The gray tint and the bounce back to white run in every scene, not only where
                // PetHome is called.
                render.color = new Color(0.8f,0.8f,0.8f);
                render.DOColor(new Color(1f, 1f, 1f),0.5f).SetEase(Ease.OutBounce);
            }
        }
    }

    public void OnPickUp()
    {
        Rigidbody2D rb = this.gameObject.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            rb.isKinematic = true;
        }

        //Collision (collider)
        foreach (Collider2D colide in this.gameObject.GetComponentsInChildren<Collider2D>())
        {
            // Only colliders that are enabled now are recorded, so ones already off stay off after
            // OnDrop, and a second OnPickUp adds nothing.
            if (colide.enabled)
            {
                disabledColliders.Add(colide);
                colide.enabled = false;
            }
        }
    }

    public void OnDrop()
    {
        Rigidbody2D rb = this.gameObject.GetComponent<Rigidbody2D>();

        if (rb != null)
        {
            rb.isKinematic = false;
        }

        foreach (Collider2D colide in disabledColliders)
        {
            colide.enabled = true;
        }
        // Clearing stops a later drop from re-enabling colliders that no pickup disabled.
        disabledColliders.Clear();
    }


    void OnMouseDown()
    {
    }


    void OnMouseUp()
    {

    }

    void Update()
    {
    }
}
