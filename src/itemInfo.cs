/*
 * Holds item metadata: category, sorting settings, price and raw JSON in data and pdata. Awake
 * gives the object a SortingGroup on sortinglayer so the item's renderers sort together. InitItem
 * then passes data and pdata to any itemData or itemPData components on the same object.
 */
using SimpleJSON;

using UnityEngine;
using UnityEngine.Rendering;

public class itemInfo : MonoBehaviour {
    /// <summary>
    /// Read by inventoryBar.initItem to choose the category: tool, food, furniture, tile,
    /// wallpaper, toy or garden.
    /// </summary>
    public string type = "";
    public string specificType = "";
    public string generalType = "";
    public string sortinglayer = "Default";
    public string itemName = "";
    public string id = "-1";
    public string room = "-1";
    public bool getStored = true;
    public int sellPrice = 1;
    public bool destroyed;
    public bool shouldSort = true;
    public bool fruit;
    public UnityEngine.GameObject player;
    public SimpleJSON.JSONNode data;
    public SimpleJSON.JSONNode pdata;
    public bool interactable;
    public bool glows;
    public bool isBait;
    public int sortingId;
    public int z;

	// Use this for initialization
	void Start () {



    }

    /// <summary>
    /// Processes data before pdata. Each step is skipped when its node is null or the matching
    /// component is absent, so either can be left unset.
    /// </summary>
    public void InitItem() {
        InitData();
        InitPData();
    }
    
    public void InitData() {
        if (data != null) {
            var script = GetComponent<itemData<SimpleJSON.JSONNode>>();
            if (script != null) { 
                script.processData(data);
            }
        }
    }

    public void InitPData() {
        if (pdata != null) {
            var script = GetComponent<itemPData<SimpleJSON.JSONNode>>();
            if (script != null) {
                script.processData(pdata);
            }
        }
    }

    private void Awake() {
        // Awake runs on instantiation, before any code can set fields on the new copy, so
        // shouldSort and sortinglayer take effect only as set on the prefab or scene object. An
        // existing SortingGroup is reused rather than duplicated.
        if (shouldSort) {
            SortingGroup t = gameObject.GetComponent<SortingGroup>();
            if (t == null) {
                t = gameObject.AddComponent<SortingGroup>();
            }
            t.sortingLayerName = sortinglayer;
        }
    }
    // Update is called once per frame
    void Update () {
    }
}
