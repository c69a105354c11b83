/*
 * Keeps the player's inventory as a map from item id to item name and shows it as a grid of
 * spawned "itemInv" objects under container, filtered by the open tab. addMe and removeMe change
 * Inventory, then optionally call initItem, which rebuilds the per-category name counts, and
 * refresh, which redraws from those counts. refresh only reads the count dictionaries, so it must
 * follow initItem for a change to appear. open picks the tab and redraws only when the tab
 * changes. Every spawned object is recorded in spawnedStuff, and destroyAll clears it before each
 * redraw, so old entries never pile up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

using SimpleJSON;

using DG.Tweening;

public class inventoryBar : MonoBehaviour, generalBar<String,GameObject,String,String> {
    /// <summary>
    /// Set only by the first call to open; until then initItem has not been forced and its return
    /// value is true.
    /// </summary>
    bool inited;
    public static inventoryBar main;
    /// <summary>
    /// The tab being shown. "none" matches no case in open or refresh, so nothing is drawn until
    /// open picks a real tab.
    /// </summary>
    private string current = "none";
    public GameObject container;
    private GameObject olditem;

    /// <summary>
    /// Key is a unique item id and value the item name. The name also forms the asset path
    /// "items/&lt;name&gt;", so several ids with the same name are counted as one stack.
    /// </summary>
    public Dictionary<string, string> Inventory = new Dictionary<string, string>();

    private void Awake() {
    }

    // Use this for initialization
    void Start() {
    }



    /// <summary>
    /// An absent id returns false and leaves counts and UI alone. With rfrsh false, the entry is
    /// removed but counts and display stay as they were until initRefresh runs.
    /// </summary>
    public bool removeMe(String id, bool rfrsh = true) {
        if (!Inventory.ContainsKey(id)) {
            return false;
        }

        Inventory.Remove(id);
        

        if (rfrsh) {
            initItem();
            refresh();
        }

        return true;
    }

    /// <summary>
    /// Finds the first entry, in dictionary enumeration order, whose name matches, and returns its
    /// id, or "-1" if none does. With really false it only looks the key up. It never recounts or
    /// redraws, so callers must follow a real removal with initRefresh. Returning right after
    /// Remove means the loop never continues over the changed dictionary.
    /// </summary>
    public string removeFirst(string name, bool really = true) {
        foreach (KeyValuePair<string, string> a in Inventory) {
            if (a.Value == name) {
                if (really) {
                    Inventory.Remove(a.Key);
                }
                return a.Key;
            }
        }
        return "-1";
    }

    public void addMe(KeyValuePair<String, String> item, bool rfrsh = true, bool init = true) {
        Debug.Log("adding item " + item.Key);
        // The indexer overwrites an existing id, so adding the same id twice keeps one entry
        // holding the later name.
        Inventory[item.Key] = item.Value;

        // init and rfrsh are independent: refresh without init redraws the old counts, and init
        // without refresh updates counts with nothing shown.
        if (init) {
            initItem();
        }

        if (rfrsh) {
            refresh();
        }
    } 
    
    /// <summary>
    /// Each category map holds item name to the number of Inventory entries with that name. They
    /// are rebuilt only by initItem and read by open and refresh.
    /// </summary>
    Dictionary<string, int> Tools = new Dictionary<string, int>();
    Dictionary<string, int> Foods = new Dictionary<string, int>();
    Dictionary<string, int> Furnitures = new Dictionary<string, int>();
    Dictionary<string, int> Toys = new Dictionary<string, int>();
    Dictionary<string, int> Gardens = new Dictionary<string, int>();

    /// <summary>
    /// Every object spawned by open or refresh, kept so destroyAll can remove the current grid
    /// before the next one is drawn.
    /// </summary>
    List<GameObject> spawnedStuff = new List<GameObject>();

    /// <summary>
    /// Clears all five counts and recounts by loading each entry's item prefab and reading its
    /// itemInfo.type. Example: {"a":"apple","b":"apple","c":"hammer"}, with apple typed "food" and
    /// hammer "tool", gives Foods{apple:2} and Tools{hammer:1}. A type not listed in the switch is
    /// counted nowhere and never shown.
    /// </summary>
    public bool initItem() {

        Tools.Clear();
        Foods.Clear();
        Furnitures.Clear();
        Toys.Clear();
        Gardens.Clear();
        
        foreach (KeyValuePair<string, string> p in Inventory) {
            itemInfo info = Library.LoadAsset<GameObject>("items/" + p.Value).GetComponent<itemInfo>();
            switch(info.type) {
                case "tool":
                    if (Tools.ContainsKey(p.Value))
                        Tools[p.Value]++;
                    else
                        Tools.Add(p.Value, 1);
                    break;
                case "food":
                    if (Foods.ContainsKey(p.Value))
                        Foods[p.Value]++;
                    else
                        Foods.Add(p.Value, 1);
                    break;
                case "furniture":
                    if (Furnitures.ContainsKey(p.Value))
                        Furnitures[p.Value]++;
                    else
                        Furnitures.Add(p.Value, 1);
                    break;
                // "tile" and "wallpaper" share the Furnitures map, so they appear under the
                // furniture tab and are drawn with the "furniture" type string.
                case "tile":
                    if (Furnitures.ContainsKey(p.Value))
                        Furnitures[p.Value]++;
                    else
                        Furnitures.Add(p.Value, 1);
                    break;
                case "wallpaper":
                    if (Furnitures.ContainsKey(p.Value))
                        Furnitures[p.Value]++;
                    else
                        Furnitures.Add(p.Value, 1);
                    break;
                case "toy":
                    if (Toys.ContainsKey(p.Value))
                        Toys[p.Value]++;
                    else
                        Toys.Add(p.Value, 1);
                    break;
                case "garden":
                    if (Gardens.ContainsKey(p.Value))
                        Gardens[p.Value]++;
                    else
                        Gardens.Add(p.Value, 1);
                    break;
            }
        }
        // True until open's first call sets inited, false after that.
        return !inited;
    }
    public void itemClicked(GameObject obj, string type, string item) {
    }

    
    public void open(string name) {
        // Counts are forced only on the first open. Later opens rely on counts that addMe,
        // removeMe or initRefresh keep current.
        if(!inited) {
            initItem();
            inited = true;
        }
        // Reopening the tab already shown does nothing, even if Inventory changed; refresh redraws
        // regardless.
        if (name != current) {
            destroyAll();
            current = name;
            // "all" draws tools, foods, furniture, toys and gardens in that order. A name matching
            // no case still clears the grid and becomes current, leaving the panel empty.
            switch(name) {
                case "all":
                    foreach (KeyValuePair<string, int> p in Tools) {
                        // Each slot is parented to container, pointed back at this bar's
                        // GameObject, and given its category, item name, true and the stack count.
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("tool", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    
                    foreach (KeyValuePair<string, int> p in Foods) {
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("food", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    foreach (KeyValuePair<string, int> p in Furnitures) {
                        Debug.Log("opening bed" + p);
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("furniture", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    foreach (KeyValuePair<string, int> p in Toys) {
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("toy", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    foreach (KeyValuePair<string, int> p in Gardens) {
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("garden", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    break;
                case "tool":
                    foreach (KeyValuePair<string, int> p in Tools) {
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("tool", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    break;
                case "food":
                    foreach (KeyValuePair<string, int> p in Foods) {
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("food", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    break;
                case "furniture":
                    foreach (KeyValuePair<string, int> p in Furnitures) {
                        Debug.Log("opening bed" + p);
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("furniture", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    break;
                case "toy":
                    foreach (KeyValuePair<string, int> p in Toys) {
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("toy", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    break;
                case "garden":
                    foreach (KeyValuePair<string, int> p in Gardens) {
                        GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                        itemINV.GetComponent<generalItem>().bar = this.gameObject;
                        itemINV.GetComponent<generalItem>().initItem("garden", p.Key, true, p.Value);
                        spawnedStuff.Add(itemINV);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Recounts from Inventory and then redraws; this is the order needed after removeFirst or any
    /// change made with rfrsh false.
    /// </summary>
    public void initRefresh() {
        initItem();
        refresh();
    }

    /// <summary>
    /// Unlike open, this always destroys and redraws for current without recounting. With current
    /// still "none", it only clears.
    /// </summary>
    public void refresh() {
        destroyAll();
        switch (current) {
            case "all":
                foreach (KeyValuePair<string, int> p in Tools) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("tool", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }

                foreach (KeyValuePair<string, int> p in Foods) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("food", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                foreach (KeyValuePair<string, int> p in Furnitures) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("furniture", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                foreach (KeyValuePair<string, int> p in Toys) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("toy", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                foreach (KeyValuePair<string, int> p in Gardens) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("garden", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                break;
            case "tool":
                foreach (KeyValuePair<string, int> p in Tools) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("tool", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                break;
            case "food":
                foreach (KeyValuePair<string, int> p in Foods) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("food", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                break;
            case "furniture":
                foreach (KeyValuePair<string, int> p in Furnitures) {
                    Debug.Log("opening bed" + p);
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("furniture", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                break;
            case "toy":
                foreach (KeyValuePair<string, int> p in Toys) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("toy", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                break;
            case "garden":
                foreach (KeyValuePair<string, int> p in Gardens) {
                    GameObject itemINV = Instantiate(Library.LoadAsset("itemInv"), container.transform);
                    itemINV.GetComponent<generalItem>().bar = this.gameObject;
                    itemINV.GetComponent<generalItem>().initItem("garden", p.Key, true, p.Value);
                    spawnedStuff.Add(itemINV);
                }
                break;
        }
    }

    /// <summary>
    /// Unity's Destroy removes objects at the end of the frame. Clearing the list straight away
    /// keeps the next redraw from destroying the same objects again.
    /// </summary>
    public void destroyAll() {
        foreach (GameObject o in spawnedStuff) {
            Destroy(o);
        }
        spawnedStuff.Clear();
    }

    // Update is called once per frame
    void Update() {
    }
}
