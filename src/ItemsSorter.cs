using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Keeps the draw order of the items of the room shown (a component of the home and shop scenes).
/// The kept items are listed bottom to top; each one's SortingGroup order and itemInfo.sortingId
/// are its place in the list (1 for the bottom one), so saving the room keeps the order shown.
/// A carried item is drawn at carriedOrder, above the rest (and above the pet, which PetHome keeps
/// at 1500), until it is put back in its place. The light switch dims and lights the kept items
/// as MainFunctions does for the walls and floor.
/// </summary>
public class ItemsSorter : MonoBehaviour
{
    public static ItemsSorter instance;

    const int carriedOrder = 2000;

    List<GameObject> items = new List<GameObject>();

    List<GameObject> carried = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Called by houseSetUp and ShopSetUp once a room's items are spawned: keeps the room's
    /// sortable items (their roomItems, not the old room's items that are still being destroyed),
    /// in the order of their saved sortingId.
    /// </summary>
    public void Init()
    {
        Dictionary<string, GameObject> roomItems = houseSetUp.main != null ? houseSetUp.main.roomItems : ShopSetUp.main.roomItems;
        items = roomItems.Values.Where(sortable).ToList();
        assignValues(true);
    }

    /// <summary>
    /// Keeps a new item on top of the others.
    /// </summary>
    public void addItem(GameObject item)
    {
        if (!items.Contains(item) && sortable(item))
        {
            items.Add(item);
        }
        placeResting();
    }

    public void removeItem(GameObject item)
    {
        items.Remove(item);
        carried.Remove(item);
    }

    /// <summary>
    /// Moves the item to the top of the list and puts it in its place there. A sortable item that
    /// is not kept yet (a fruit taken off its tree) is kept from now on; anything else is ignored.
    /// </summary>
    public void bringUp(GameObject item)
    {
        if (!sortable(item))
        {
            return;
        }
        items.Remove(item);
        items.Add(item);
        carried.Remove(item);
        placeResting();
    }

    /// <summary>
    /// Draws a kept item above every other one while it is carried; offset raises the items
    /// resting on a carried table above it.
    /// </summary>
    public void bringMax(GameObject item, int offset)
    {
        if (!items.Contains(item))
        {
            return;
        }
        if (!carried.Contains(item))
        {
            carried.Add(item);
        }
        item.GetComponent<SortingGroup>().sortingOrder = carriedOrder + offset;
    }

    /// <summary>
    /// Puts a carried item back in its place in the list.
    /// </summary>
    public void resetOrder(GameObject item)
    {
        carried.Remove(item);
        placeResting();
    }

    /// <summary>
    /// Gives every kept item its place again, carried ones included. With bySavedIds the list is
    /// first ordered by the items' itemInfo.sortingId (as loaded from the room's data).
    /// </summary>
    public void assignValues(bool bySavedIds)
    {
        items.RemoveAll(item => item == null);
        if (bySavedIds)
        {
            items = items.OrderBy(item => item.GetComponent<itemInfo>().sortingId).ToList();
        }
        carried.Clear();
        placeResting();
    }

    public void turnOffTheLight()
    {
        items.RemoveAll(item => item == null);
        foreach (GameObject item in items)
        {
            MainFunctions.LightOff(item.GetComponent<itemInfo>());
        }
    }

    public void turnOnTheLight()
    {
        items.RemoveAll(item => item == null);
        foreach (GameObject item in items)
        {
            MainFunctions.LightOn(item.GetComponent<itemInfo>());
        }
    }

    /// <summary>
    /// Only live items with an itemInfo that asks to be sorted (and so has a SortingGroup) are
    /// kept.
    /// </summary>
    bool sortable(GameObject item)
    {
        return item != null && item.GetComponent<itemInfo>() != null && item.GetComponent<itemInfo>().shouldSort && item.GetComponent<SortingGroup>() != null;
    }

    /// <summary>
    /// Forgets destroyed items (an item put back into the inventory is destroyed without
    /// removeItem) and gives each kept item that is not carried its place in the list.
    /// </summary>
    void placeResting()
    {
        items.RemoveAll(item => item == null);
        carried.RemoveAll(item => item == null);
        for (int i = 0; i < items.Count; i++)
        {
            if (!carried.Contains(items[i]))
            {
                items[i].GetComponent<itemInfo>().sortingId = i + 1;
                items[i].GetComponent<SortingGroup>().sortingOrder = i + 1;
            }
        }
    }
}
