/*
 * Shows the player's fishing inventory as a grid of UI cells, one cell per distinct item name with
 * a count, and keeps that grid in step with additions and removals. Inventory maps each item id to
 * an item name, and initItem reduces it to per-name counts split by whether the item's prefab
 * itemInfo marks it as bait. open picks a tab and builds cells only when the tab changes, while
 * refresh always rebuilds the current tab. Changes made through addMe or removeMe recount and
 * redraw by default, so callers that batch changes can pass false and call initRefresh once at the
 * end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Exposed as a static singleton through main, which Awake sets; fishItem reaches the inventory
/// through that field.
/// </summary>
public class fishInventory : MonoBehaviour,generalBar<string,GameObject,string,string>
{
    /// <summary>
    /// Stays false until the first open, which then recounts before building any cells.
    /// </summary>
    private bool inited = false;
    /// <summary>
    /// Name of the tab on screen; "none" matches neither case in refresh, so nothing is drawn
    /// before open is called.
    /// </summary>
    private string current = "none";
    public Dictionary<string,string> Inventory = new Dictionary<string,string>();
	public static fishInventory main;
    /// <summary>
    /// Every cell instantiated by open or refresh, so destroyAll can remove them before the grid is
    /// rebuilt.
    /// </summary>
    private List<GameObject> spawnedStuff = new List<GameObject>();
    public GameObject container;
    private Dictionary<String,int> Baits = new Dictionary<String,int>();
    private Dictionary<String,int> Others = new Dictionary<String,int>();
    private GameObject olditem;
    void Awake(){main = this;}
	void Start () 
    {
        
	}


    /// <summary>
    /// Returns false, and changes nothing, when the id is not in the inventory.
    /// </summary>
    public bool removeMe(string id, bool rfrsh = true)
    {
        if(!Inventory.ContainsKey(id))return false;
        Inventory.Remove(id);
        if(rfrsh){initItem();refresh();}
        return true;
    }

    /// <summary>
    /// Scans for the first id whose name matches, in whatever order the dictionary enumerates, and
    /// returns "-1" when none does. With really false it only looks the id up; the cell builders
    /// use that to give each cell one concrete id to act on.
    /// </summary>
    public string removeFirst(string name, bool really = true)
    {

        foreach(KeyValuePair<string, string> item in Inventory)
        {
            if(item.Value == name)
            {
                // Returns straight after removing, so the enumeration is never continued over the
                // changed dictionary.
                if(really)Inventory.Remove(item.Key);
                return item.Key;
            }
        }
        return "-1";
    }
    /// <summary>
    /// Assigns by key, so adding an id that is already present replaces its name instead of adding
    /// a second entry.
    /// </summary>
    public void addMe(KeyValuePair<string,string> item, bool rfrsh = true,bool init = true)
    {
        Debug.Log("adding item " + item.Key);
        Inventory[item.Key] = item.Value;
        // The two flags are tested separately: init false with rfrsh true redraws from the counts
        // already held.
        if(init)initItem();if(rfrsh)refresh();
    }

    /// <summary>
    /// Rebuilds both count tables from scratch. For example ids 5 and 7 named worm (a bait) and 9
    /// named hook give Baits {worm:2} and Others {hook:1}. The return value is true only until the
    /// first open has run.
    /// </summary>
    public bool initItem()
    {
        Baits.Clear();
        Others.Clear();
        foreach(KeyValuePair<string, string> item in Inventory)
        {
            if(Library.LoadAsset<GameObject>("items/" + item.Value).GetComponent<itemInfo>().isBait)
            {
                if(Baits.ContainsKey(item.Value)) Baits[item.Value] += 1;
                else Baits.Add(item.Value,1);
            }
            else
            {
                if(Others.ContainsKey(item.Value)) Others[item.Value] += 1;
                else Others.Add(item.Value,1);
            }
        }
        return !inited;
    }

    public void itemClicked(GameObject obj,string type, string item)
    {
       // Does nothing; the bait choice for a clicked cell is made in fishItem.OnPointerClick.
       return; 
    }

    public void open(string name)
    {
        if(!inited)
        {
            initItem();
            inited = true;
        }
        // Reopening the tab already shown leaves the existing cells untouched.
        if(name != current)
        {
            destroyAll();
            current = name;

            switch(name)
            {
                // The "all" tab lists the baits first, then the other items, each as one cell with
                // its count.
                case "all":
                {
                    foreach(KeyValuePair<string, int> item in Baits)
                    {   
                        GameObject toadd = Instantiate(Library.LoadAsset("itemFish",typeof(GameObject))  ,container.transform) as GameObject;
                        toadd.GetComponent<fishItem>().bar = this.gameObject;
                        // Each cell gets this object as its bar, the item name, the first matching
                        // id and its count.
                        toadd.GetComponent<fishItem>().initItem("tool",item.Key,removeFirst(item.Key,false),true,item.Value);
                        spawnedStuff.Add(toadd);
                    }
                    foreach(KeyValuePair<string, int> item in Others)
                    {   
                        GameObject toadd = Instantiate(Library.LoadAsset("itemFish",typeof(GameObject))  ,container.transform) as GameObject;
                        toadd.GetComponent<fishItem>().bar = this.gameObject;
                        toadd.GetComponent<fishItem>().initItem("tool",item.Key,removeFirst(item.Key,false),true,item.Value);
                        spawnedStuff.Add(toadd);
                    }
                    break;
                }
                // Any tab name other than "all" or "bait" still clears the grid and becomes
                // current, but spawns no cells.
                case "bait":
                {
                    foreach(KeyValuePair<string, int> item in Baits)
                    {   
                        GameObject toadd = Instantiate(Library.LoadAsset("itemFish",typeof(GameObject))  ,container.transform) as GameObject;
                        toadd.GetComponent<fishItem>().bar = this.gameObject;
                        toadd.GetComponent<fishItem>().initItem("tool",item.Key,removeFirst(item.Key,false),true,item.Value);
                        spawnedStuff.Add(toadd);
                    }
                    break;
                }
                
            }
        }
    }

    public void initRefresh()
    {
        initItem();
        refresh();
    }

    /// <summary>
    /// Rebuilds the current tab even when nothing changed; call initItem first, as initRefresh
    /// does, or the cells show stale counts.
    /// </summary>
    public void refresh()
    {
        destroyAll();
        switch(current)
        {
            case "all":
            {
                foreach(KeyValuePair<string, int> item in Baits)
                {   
                    GameObject toadd = Instantiate(Library.LoadAsset("itemFish",typeof(GameObject))  ,container.transform) as GameObject;
                    toadd.GetComponent<fishItem>().bar = this.gameObject;
                    toadd.GetComponent<fishItem>().initItem("tool",item.Key,removeFirst(item.Key,false),true,item.Value);
                    spawnedStuff.Add(toadd);
                }
                foreach(KeyValuePair<string, int> item in Others)
                {   
                    GameObject toadd = Instantiate(Library.LoadAsset("itemFish",typeof(GameObject))  ,container.transform) as GameObject;
                    toadd.GetComponent<fishItem>().bar = this.gameObject;
                    toadd.GetComponent<fishItem>().initItem("food",item.Key,removeFirst(item.Key,false),true,item.Value);
                    spawnedStuff.Add(toadd);
                }
                break;
            }
            case "bait":
            {
                foreach(KeyValuePair<string, int> item in Baits)
                {   
                    GameObject toadd = Instantiate(Library.LoadAsset("itemFish",typeof(GameObject))  ,container.transform) as GameObject;
                    toadd.GetComponent<fishItem>().bar = this.gameObject;
                    toadd.GetComponent<fishItem>().initItem("tool",item.Key,removeFirst(item.Key,false),true,item.Value);
                    spawnedStuff.Add(toadd);
                }
                break;
            }
            
        }
    }


    /// <summary>
    /// Destroys the cell objects, then empties the list so the next rebuild starts from zero.
    /// </summary>
    public void destroyAll()
    {
        foreach(GameObject objd in spawnedStuff)
        {
            Destroy(objd);
        }
        spawnedStuff.Clear();
    }

    // Update is called once per frame
    void Update () 
    {

    }
}
