/*
 * Lets a table carry the objects resting on it. Collisions record each touching object with the
 * parent it had at contact. shelter reparents qualifying objects to the table, raises their draw
 * order through ItemsSorter, makes the Rigidbody2D components on the table and its children
 * kinematic, and repeats the process for nested tableShelter children. unshelter restores the
 * recorded parents and order and turns physics back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class tableShelter : MonoBehaviour
{
    /// <summary>
    /// Maps each colliding object to its parent at first contact; a repeated enter does not
    /// overwrite it.
    /// </summary>
    Dictionary<GameObject, Transform> touching = new Dictionary<GameObject, Transform>();
    List<Rigidbody2D> disabledRB = new List<Rigidbody2D>();
    /// <summary>
    /// Maps each sheltered object to the parent that unshelter gives back.
    /// </summary>
    Dictionary<GameObject, Transform> sheltred = new Dictionary<GameObject, Transform>();
    /// <summary>
    /// When true, only objects whose y is above the table's y are sheltered.
    /// </summary>
    public bool onlyOver = true;
    // Start is called before the first frame update
    void Start()
    {

    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!touching.ContainsKey(collision.gameObject))
        {
            touching.Add(collision.gameObject, collision.transform.parent);
        }
    }
    void OnCollisionExit2D(Collision2D collision)
    {
        touching.Remove(collision.gameObject);
    }
    public void shelter(int offset = 0)
    {
        foreach (KeyValuePair<GameObject, Transform> entry in touching)
        {
            // The offset grows for every touching entry, sheltered or not, so each object gets its
            // own order offset.
            offset++;
            if (!onlyOver || entry.Key.transform.position.y > transform.position.y)
            {
                // An object is taken only if its parent has not changed since contact.
                if (entry.Value == entry.Key.gameObject.transform.parent)
                {
                    ItemsSorter.instance.bringUp(entry.Key);
                    ItemsSorter.instance.bringMax(entry.Key, offset);
                    entry.Key.transform.parent = transform;
                    // Dictionary.Add throws if the same object is sheltered again before unshelter
                    // clears the map.
                    sheltred.Add(entry.Key, entry.Value);
                    // These loops cover the table and every child, including the object just
                    // reparented, so the same body can be added to disabledRB more than once.
                    foreach (Rigidbody2D rb in GetComponents<Rigidbody2D>())
                    {
                        rb.isKinematic = true;
                        disabledRB.Add(rb);
                    }
                    foreach (Rigidbody2D rb in GetComponentsInChildren<Rigidbody2D>())
                    {
                        rb.isKinematic = true;
                        disabledRB.Add(rb);
                    }
                }
            }
        }
        if (touching.Count > 0)
        {
            foreach (tableShelter script in transform.gameObject.GetComponentsInChildren<tableShelter>())
            {
                if (script != this)
                {
                    // offset++ passes the current value and then increases it, so each nested
                    // table starts from a higher offset.
                    script.shelter(offset++);
                }
            }
        }
    }
    public void unshelter()
    {
        foreach (KeyValuePair<GameObject, Transform> entry in sheltred)
        {
            entry.Key.transform.parent = entry.Value;
            ItemsSorter.instance.resetOrder(entry.Key);
        }
        // Every recorded body is made non-kinematic, then both lists are cleared, so the next
        // shelter starts empty.
        foreach (Rigidbody2D rb in disabledRB)
        {
            rb.isKinematic = false;
        }
        sheltred.Clear();
        disabledRB.Clear();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
