/*
 * Lets an item be held, dragged, thrown and, when dropped low enough, stored. OnPointerDown marks
 * the item held and notifies its fruit, item and sorting helpers. Update then counts held time,
 * and once it reaches timeout it turns the hold into a drag: the body becomes kinematic, child
 * tableShelter parts are sheltered and solid colliders are switched off. While dragging, the item
 * follows the pointer, its velocity is tracked, and storing is armed whenever the pointer is below
 * limit. OnPointerUp undoes the drag state and either stores the item or returns it to physics
 * with a fraction of the tracked velocity.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class dragAndDrop : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// When true, the barnum and scene checks are bypassed, so the item can always be pressed and
    /// dragged.
    /// </summary>
    public bool active = true;

    float forceOnMove;

    /// <summary>
    /// World y read from "/Canvas/limit" on each press. A pointer below it, with iteminfo.getStored
    /// set, arms storing.
    /// </summary>
    public float limit;

    public bool held;

    /// <summary>
    /// Seconds the pointer must be held before a drag starts; shorter presses never move the item.
    /// </summary>
    public float timeout;

    /// <summary>
    /// Held seconds. Zero marks the first frame of a press, when offset is captured; OnPointerUp
    /// resets it.
    /// </summary>
    float counter;

    public GameObject hanger;

    private bool dragging;

    private Vector3 offset;

    /// <summary>
    /// Colliders this script switched off, so only those are re-enabled later.
    /// </summary>
    List<Collider2D> disabledColliders = new List<Collider2D>();

    /// <summary>
    /// dragVel is the smoothed drag speed in world units per second. dragPos is the previous
    /// frame's position, with zero meaning none recorded yet.
    /// </summary>
    Vector2 dragVel = Vector2.zero;
    Vector2 dragPos = Vector2.zero;

    private bool shouldStore;

    public itemInfo iteminfo;

    // Start is called before the first frame update

    void Awake()
    {
        iteminfo = GetComponent<itemInfo>();
    }

    void Start()
    {

    }


    public void OnPointerDown(PointerEventData p)
    {
        limit = GameObject.Find("/Canvas/limit").transform.position.y;
        held = true;

        Debug.Log(mainBar.barnum);

        // With active true this always passes. Otherwise the press takes effect only in the
        // MainMenu scene with barnum 2, or barnum 3 for clothes.
        if (((SceneManager.GetActiveScene().name == "MainMenu" && (mainBar.barnum == 2 || (mainBar.barnum == 3 && iteminfo.generalType == "clothes"))) || active))
        {
            // Only a fruit still on its tree (id "-1") is harvested; Held gives it its item id.
            if (iteminfo.fruit && iteminfo.id == "-1")
            {
                FruitsScript fscript = this.GetComponent<FruitsScript>();
                if (fscript != null)
                    fscript.Held();
            }

            itemCommands itemScript = this.gameObject.GetComponent<itemCommands>();
            if (itemScript != null)
                itemScript.itemHeldUp();

            if (hanger != null)
                hanger.SetActive(false);

            ItemsSorter.instance.bringUp(this.gameObject);
        }
    }

    public void OnPointerUp(PointerEventData p)
    {
        held = false;
        counter = 0;
        // The hanger hidden on press shows again, after a short tap as after a drag.
        if (hanger != null)
            hanger.SetActive(true);
        // Beyond that, a short tap that never reached timeout only clears held and counter.
        if (dragging)
        {
            Rigidbody2D rb = this.gameObject.GetComponent<Rigidbody2D>();
            dragging = false;

            if (rb != null)
            {
                rb.isKinematic = false;
                // The throw keeps a fifth of the tracked speed; a smoothed (10, 0) leaves the item
                // moving at (2, 0).
                rb.velocity = dragVel*0.2f;
            }

            tableShelter[] shelters = this.gameObject.GetComponentsInChildren<tableShelter>();

            foreach (tableShelter shelter in shelters)
                shelter.unshelter();
                
            foreach (Collider2D colide in disabledColliders)
            {
                colide.enabled = true;
            }
            disabledColliders.Clear();

            // The two outcomes exclude each other. A stored item gets only itemInInv and keeps its
            // sorter order. Otherwise a fruit gets LetGoOutside, any other item gets
            // itemPointerUp, and the sorter order is reset.
            if (shouldStore)
            {
                shouldStore = false;

                itemCommands itemScript = this.gameObject.GetComponent<itemCommands>();
                if (itemScript != null)
                    itemScript.itemInInv();
            }
            else
            {
                if (iteminfo.fruit)
                {
                    FruitsScript fscript = this.GetComponent<FruitsScript>();
                    if (fscript != null)
                        fscript.LetGoOutside();
                }
                else
                {
                    itemCommands itemScript = this.gameObject.GetComponent<itemCommands>();
                    if (itemScript != null)
                        itemScript.itemPointerUp();
                }

                    ItemsSorter.instance.resetOrder(this.gameObject);
            }
        }
    }

    /// <summary>
    /// These public wrappers make the same shelter calls the drag makes, so other code can trigger
    /// them.
    /// </summary>
    public void UnShelterItems()
    {
        tableShelter[] shelters = this.gameObject.GetComponentsInChildren<tableShelter>();

        foreach (tableShelter shelter in shelters)
            shelter.unshelter();
    }

    public void ShelterItems()
    {
        tableShelter[] shelters = this.gameObject.GetComponentsInChildren<tableShelter>();

        foreach (tableShelter shelter in shelters)
            shelter.shelter(0);
    }

    void Update()
    {
        if(held)
        {
            if (mainBar.barnum == 2 || (mainBar.barnum == 3 && iteminfo.generalType == "clothes") || active)
            {
                if (!dragging)
                {
                    // offset is the gap between item and pointer on the first held frame, so the
                    // item keeps that gap instead of jumping to sit centred under the pointer.
                    if (counter == 0)
                    {
                        offset = this.gameObject.transform.position - new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, this.gameObject.transform.position.z);
                    }
                    // With timeout 0 the drag starts on the first frame, right after offset is
                    // captured.
                    if (counter >= timeout)
                    {
                        dragging = true;
                        dragVel = Vector2.zero;
                        dragPos = Vector2.zero;

                        tableShelter[] shelters = this.gameObject.GetComponentsInChildren<tableShelter>();

                        foreach (tableShelter shelter in shelters)
                            shelter.shelter(0);

                        ItemsSorter.instance.bringMax(this.gameObject, 0);

                        Rigidbody2D rb = this.gameObject.GetComponent<Rigidbody2D>();
                        if (rb != null)
                        {
                            rb.isKinematic = true;
                        }

                        //Collision (collider)
                        foreach (Collider2D colide in this.gameObject.GetComponentsInChildren<Collider2D>())
                        {
                            // Trigger colliders are left enabled; only solid ones are switched off
                            // and recorded.
                            if (colide.enabled && !colide.isTrigger)
                            {
                                disabledColliders.Add(colide);
                                colide.enabled = false;
                            }
                        }
                    }
                    else
                    {
                        counter += Time.deltaTime;
                    }
                }

                if (dragging)
                {
                    this.gameObject.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, this.gameObject.transform.position.z) + offset;

                    // Skipped on the first drag frame, because dragPos was reset to zero. Moving
                    // 0.1 units in 0.02 s gives 5 units/s, and blending at 0.5 from a previous 0
                    // stores 2.5.
                    if (dragPos != Vector2.zero)
                    {
                        dragVel = Vector2.Lerp(dragVel, (((Vector2)this.gameObject.transform.position) - dragPos) / Time.deltaTime, 0.5f);
                    }

                    dragPos = this.gameObject.transform.position;

                    // While the pointer is below the limit, every frame unshelters the children
                    // and rebuilds disabledColliders from the solid colliders enabled at that
                    // moment. Colliders switched on since the drag began are therefore caught too.
                    if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < limit && iteminfo.getStored)
                    {
                        shouldStore = true;

                        tableShelter[] shelters = this.gameObject.GetComponentsInChildren<tableShelter>();

                        foreach (tableShelter shelter in shelters)
                            shelter.unshelter();

                        foreach (Collider2D colide in disabledColliders)
                        {
                            colide.enabled = true;
                        }
                        disabledColliders.Clear();

                        foreach (Collider2D colide in this.gameObject.GetComponentsInChildren<Collider2D>())
                        {
                            if (colide.enabled && !colide.isTrigger)
                            {
                                disabledColliders.Add(colide);
                                colide.enabled = false;
                            }
                        }
                    }
                    else
                    {
                        // Moving back above the limit disarms storing, so only the position at
                        // release decides.
                        shouldStore = false;
                    }
                }
            }
            else
            {
                // Reached when the gate fails mid-hold. With active false, an ongoing drag is
                // cancelled and the item drops in place with zero velocity. held stays true and
                // counter is unchanged until OnPointerUp.
                if (!active)
                {
                    if (dragging)
                    {
                        Rigidbody2D rb = this.gameObject.GetComponent<Rigidbody2D>();
                        dragging = false;

                        if (rb != null)
                        {
                            rb.isKinematic = false;
                            rb.velocity = new Vector2(0, 0);
                        }

                        tableShelter[] shelters = this.gameObject.GetComponentsInChildren<tableShelter>();

                        foreach (tableShelter shelter in shelters)
                            shelter.unshelter();

                        foreach (Collider2D colide in disabledColliders)
                        {
                            colide.enabled = true;
                        }
                        disabledColliders.Clear();
                    }
                }
            }
        }
    }
}
