/*
 * Holds the clothing inventory as pairs of item id and item name, and shows it as itemInv tiles
 * under container. initItem loads each item's prefab, reads its itemInfo type and counts the names
 * into four buckets. open and refresh then spawn one tile per distinct name, with its count, for
 * the tab named in current. Other scripts change Inventory through addMe and removeMe, whose flags
 * let several edits go through before a single rebuild and redraw. spawnedStuff records every
 * tile, so destroyAll can clear the view before each redraw.
 */
using System.Collections.Generic;
using UnityEngine;

public class clothesBar : MonoBehaviour, generalBar<string, GameObject, string,string> {
    /// <summary>
    /// Set by the first open so that later opens skip the bucket rebuild; addMe and removeMe
    /// rebuild the buckets themselves when asked.
    /// </summary>
    bool inited;
    /// <summary>
    /// Static instance through which other scripts such as ClothesCommands and clothesScript reach
    /// the bar.
    /// </summary>
    public static clothesBar main;
    /// <summary>
    /// Tab currently shown. It starts as "none", so the first open of any real tab always differs
    /// from it and draws that tab.
    /// </summary>
    string current = "none";
    /// <summary>
    /// Keys are item ids and values are item names. Several ids can share one name, and initItem
    /// turns them into a count on one tile.
    /// </summary>
    public Dictionary<string, string> Inventory = new Dictionary<string, string>();
    public GameObject container;
    GameObject olditem;

    /// <summary>
    /// Every tile spawned for the current tab, kept so that destroyAll can remove them all.
    /// </summary>
    List<GameObject> spawnedStuff = new List<GameObject>();

    /// <summary>
    /// Each bucket maps an item name to the number of inventory entries that carry it, and initItem
    /// rebuilds all four from scratch.
    /// </summary>
    Dictionary<string, int> Hats = new Dictionary<string, int>();

    Dictionary<string, int> Shirts = new Dictionary<string, int>();
    Dictionary<string, int> Pants = new Dictionary<string, int>();
    /// <summary>
    /// Besides back items, this bucket also collects tails and both arm accessory types.
    /// </summary>
    Dictionary<string, int> Backs = new Dictionary<string, int>();
    void Start()
    {
        Debug.Log("clothes bar started");
    }
    private void Awake()
    {
        Debug.Log("clothes bar awaken");
    }
    /// <summary>
    /// Removes one entry by id and returns false, changing nothing, when the id is absent. With
    /// rfrsh false the buckets and tiles stay as they were until a later initRefresh.
    /// </summary>
    public bool removeMe(string id, bool rfrsh = true)
    {
        if(!(Inventory.ContainsKey(id))){
            return false;
        }
        // If other ids share this name, its tile count drops by one at the next rebuild; if this
        // was the last one, the tile disappears.
        Inventory.Remove(id);
        if (rfrsh)
        {
            initItem();
            refresh();
        }
        return true;
    }
    /// <summary>
    /// Finds the first entry whose name matches and returns its id, removing it only when really is
    /// true. Returns "-1" when no entry has that name, and never rebuilds the buckets or tiles.
    /// </summary>
    public string removeFirst(string name,bool really=true)
    {
        foreach (KeyValuePair<string, string> item in Inventory)
        {
            if (item.Value == name)
            {
                if (really)
                {
                Inventory.Remove(item.Key);
                }
                // Returning straight after Remove ends the foreach before its enumerator is used
                // again, which would throw once the dictionary has changed.
                return item.Key;
            }
        }
        return "-1";
    }
    /// <summary>
    /// Adds the entry or overwrites it. With init, the counts are rebuilt, and with rfrsh, the
    /// current tab is redrawn. init true with rfrsh false updates the counts without touching the
    /// tiles.
    /// </summary>
    public void addMe(KeyValuePair<string, string> item, bool rfrsh = true,bool init=true)
    {
        // The indexer replaces the name of a repeated id instead of throwing, so one id is never
        // counted twice.
        Inventory[item.Key] = item.Value;
        if (init)
        {
            Debug.Log("item initted");
            initItem();
        }
        if (rfrsh)
        {
        refresh();

        }

    }
    /// <summary>
    /// Rebuilds the four buckets from Inventory. Example: a→"cap" and b→"cap" (type hat) with
    /// c→"wig1" (type wig) give Hats {cap: 2, wig1: 1}. Types that match no case are counted in no
    /// bucket. Returns true until the first open has set inited.
    /// </summary>
    public bool initItem()
    {
        Hats.Clear();
        Shirts.Clear();
        Pants.Clear();
        Backs.Clear();
        foreach (KeyValuePair<string, string> item in Inventory)
        {
            // Each item name has to resolve to a prefab under items/ that carries itemInfo, whose
            // type picks the bucket.
            GameObject prefab=Library.LoadAsset<GameObject>("items/" + item.Value);
            string type = prefab.GetComponent<itemInfo>().type;
            switch (type)
            {
                case "hat":
                    if (Hats.ContainsKey(item.Value))
                    {
                        Hats[item.Value]++;
                    }
                    else
                    {
                        Hats.Add(item.Value, 1);
                    }
                    break;
                // Wigs share the hat bucket, so they appear under the hat tab.
                case "wig":
                    if (Hats.ContainsKey(item.Value))
                    {
                        Hats[item.Value]++;
                    }
                    else
                    {
                        Hats.Add(item.Value, 1);
                    }
                    break;
                case "shirt":
                    if (Shirts.ContainsKey(item.Value))
                    {
                        Shirts[item.Value]++;
                    }
                    else
                    {
                        Shirts.Add(item.Value, 1);
                    }
                    break;
                case "pants":
                    if (Pants.ContainsKey(item.Value))
                    {
                        Pants[item.Value]++;
                    }
                    else
                    {
                        Pants.Add(item.Value, 1);
                    }
                    break;
                // Shoes are counted with pants and appear under the pant tab.
                case "shoes":
                    if (Pants.ContainsKey(item.Value))
                    {
                        Pants[item.Value]++;
                    }
                    else
                    {
                        Pants.Add(item.Value, 1);
                    }
                    break;
                case "back":
                    if (Backs.ContainsKey(item.Value))
                    {
                        Backs[item.Value]++;
                    }
                    else
                    {
                        Backs.Add(item.Value, 1);
                    }
                    break;
                // Tails, accsArm and accsArm2 all go into the back bucket together with back
                // items.
                case "tail":
                    if (Backs.ContainsKey(item.Value))
                    {
                        Backs[item.Value]++;
                    }
                    else
                    {
                        Backs.Add(item.Value, 1);
                    }
                    break;
                case "accsArm":
                    if (Backs.ContainsKey(item.Value))
                    {
                        Backs[item.Value]++;
                    }
                    else
                    {
                        Backs.Add(item.Value, 1);
                    }
                    break;
                case "accsArm2":
                    if (Backs.ContainsKey(item.Value))
                    {
                        Backs[item.Value]++;
                    }
                    else
                    {
                        Backs.Add(item.Value, 1);
                    }
                    break;
            }
        }
        return !inited;
    }
    public void itemClicked(GameObject obj,string type,string item)
    {

    }
    /// <summary>
    /// Switches tabs. The first call also builds the buckets. Reopening the tab already shown does
    /// nothing, so its tiles are not respawned. A name other than all, hat, shirt, pant or back
    /// clears the view and draws nothing.
    /// </summary>
    public void open(string name)
    {
        if (!inited)
        {
            initItem();
            inited = true;
        }
        if (name != current)
        {
            // Old tiles are destroyed before current changes, so spawnedStuff only ever holds
            // tiles of the tab being shown.
            destroyAll();
            current = name;
            switch (name)
            {
                // The all tab draws hats, shirts, pants and then backs, one tile per distinct name
                // in each bucket.
                case "all":
                    Debug.Log("opening all");
                    foreach (KeyValuePair<string, int> item in Hats)
                    {
                        // Each tile is a new itemInv instance under container. It receives this
                        // bar's object, the bucket label, the item name and its count. Tiles carry
                        // the bucket label, so a wig tile is labelled hat and a shoes tile pant.
                        GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                        spawnob.GetComponent<generalItem>().bar = this.gameObject;
                        spawnob.GetComponent<generalItem>().initItem("hat", item.Key, true,item.Value);
                        spawnedStuff.Add(spawnob);

                    }
                    foreach (KeyValuePair<string, int> item in Shirts)
                    {
                        GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                        spawnob.GetComponent<generalItem>().bar = this.gameObject;
                        spawnob.GetComponent<generalItem>().initItem("shirt", item.Key, true,item.Value);
                        spawnedStuff.Add(spawnob);
                    }
                    foreach (KeyValuePair<string, int> item in Pants)
                    {
                        Debug.Log("opening bed" + item);
                        GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                        spawnob.GetComponent<generalItem>().bar = this.gameObject;
                        spawnob.GetComponent<generalItem>().initItem("pant", item.Key, true,item.Value);
                        spawnedStuff.Add(spawnob);
                    }
                    foreach (KeyValuePair<string, int> item in Backs)
                    {
                        GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                        spawnob.GetComponent<generalItem>().bar = this.gameObject;
                        spawnob.GetComponent<generalItem>().initItem("back", item.Key, true,item.Value);
                        spawnedStuff.Add(spawnob);
                    }
                    break;
                case "hat":
                    foreach (KeyValuePair<string, int> item in Hats)
                    {
                        GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                        spawnob.GetComponent<generalItem>().bar = this.gameObject;
                        spawnob.GetComponent<generalItem>().initItem("hat", item.Key, true,item.Value);
                        spawnedStuff.Add(spawnob);
                    }
                    break;


                case "shirt":
                    foreach (KeyValuePair<string, int> item in Shirts)
                    {
                        GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                        spawnob.GetComponent<generalItem>().bar = this.gameObject;
                        spawnob.GetComponent<generalItem>().initItem("shirt", item.Key, true,item.Value);
                        spawnedStuff.Add(spawnob);
                    }
                    break;
                // The tab name is "pant", matching the label the pants bucket gives its tiles, not
                // the "pants" item type.
                case "pant":
                    foreach (KeyValuePair<string, int> item in Pants)
                    {
                        Debug.Log("opening bed" + item);
                        GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                        spawnob.GetComponent<generalItem>().bar = this.gameObject;
                        spawnob.GetComponent<generalItem>().initItem("pant", item.Key, true,item.Value);
                        spawnedStuff.Add(spawnob);
                    }
                    break;
                case "back":
                    foreach (KeyValuePair<string, int> item in Backs)
                    {
                        GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                        spawnob.GetComponent<generalItem>().bar = this.gameObject;
                        spawnob.GetComponent<generalItem>().initItem("back", item.Key, true,item.Value);
                        spawnedStuff.Add(spawnob);
                    }
                    break;

            }
        }
    }
    /// <summary>
    /// Rebuilds the counts, then redraws; this is the call to make after a batch of edits made with
    /// init or rfrsh turned off.
    /// </summary>
    public void initRefresh()
    {
        initItem();
        refresh();
    }
    /// <summary>
    /// Redraws the current tab from the buckets as they stand, without rebuilding them and without
    /// open's same-tab check. While current is still "none", it only clears the tiles.
    /// </summary>
    public void refresh()
    {
        destroyAll();
        switch (current)
        {
            case "all":
                Debug.Log("opening all");
                foreach (KeyValuePair<string, int> item in Hats)
                {
                    GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                    spawnob.GetComponent<generalItem>().bar = this.gameObject;
                    spawnob.GetComponent<generalItem>().initItem("hat", item.Key, true,item.Value);
                    spawnedStuff.Add(spawnob);

                }
                foreach (KeyValuePair<string, int> item in Shirts)
                {
                    GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                    spawnob.GetComponent<generalItem>().bar = this.gameObject;
                    spawnob.GetComponent<generalItem>().initItem("shirt", item.Key, true,item.Value);
                    spawnedStuff.Add(spawnob);
                }
                foreach (KeyValuePair<string, int> item in Pants)
                {
                    Debug.Log("opening bed" + item);
                    GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                    spawnob.GetComponent<generalItem>().bar = this.gameObject;
                    spawnob.GetComponent<generalItem>().initItem("pant", item.Key, true,item.Value);
                    spawnedStuff.Add(spawnob);
                }
                foreach (KeyValuePair<string, int> item in Backs)
                {
                    GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                    spawnob.GetComponent<generalItem>().bar = this.gameObject;
                    spawnob.GetComponent<generalItem>().initItem("back", item.Key, true,item.Value);
                    spawnedStuff.Add(spawnob);
                }
                break;
            case "hat":
                foreach (KeyValuePair<string, int> item in Hats)
                {
                    GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                    spawnob.GetComponent<generalItem>().bar = this.gameObject;
                    spawnob.GetComponent<generalItem>().initItem("hat", item.Key, true,item.Value);
                    spawnedStuff.Add(spawnob);
                }
                break;


            case "shirt":
                foreach (KeyValuePair<string, int> item in Shirts)
                {
                    GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                    spawnob.GetComponent<generalItem>().bar = this.gameObject;
                    spawnob.GetComponent<generalItem>().initItem("shirt", item.Key, true,item.Value);
                    spawnedStuff.Add(spawnob);
                }
                break;
            case "pant":
                foreach (KeyValuePair<string, int> item in Pants)
                {
                    Debug.Log("opening bed" + item);
                    GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                    spawnob.GetComponent<generalItem>().bar = this.gameObject;
                    spawnob.GetComponent<generalItem>().initItem("pant", item.Key, true,item.Value);
                    spawnedStuff.Add(spawnob);
                }
                break;
            case "back":
                foreach (KeyValuePair<string, int> item in Backs)
                {
                    GameObject spawnob = (GameObject)GameObject.Instantiate(Library.LoadAsset("itemInv", typeof(GameObject)), container.transform);
                    spawnob.GetComponent<generalItem>().bar = this.gameObject;
                    spawnob.GetComponent<generalItem>().initItem("back", item.Key, true,item.Value);
                    spawnedStuff.Add(spawnob);
                }
                break;

        }
    }
    /// <summary>
    /// Clears the list right after destroying, so a later call never destroys the same tiles again
    /// and the list never keeps destroyed entries.
    /// </summary>
    public void destroyAll()
    {
        foreach(GameObject stuff in spawnedStuff)
        {
            Destroy(stuff);
        }
        spawnedStuff.Clear();
    }

	void Update () {
		
	}
}
