/*
 * Runs a stylist bar that lists face parts by category with their prices and applies choices to a
 * preview pet and to the stylist's player. The constructor fills default part lists, but Awake
 * refills each list in place with the keys from the stylist shop's itemsList and stores each key's
 * price node. open spawns one item button per part of the chosen category into container, tells
 * each button which bar owns it, and slides the container in. Clicks come back through
 * itemClicked, which highlights one button and forwards the choice to the stylist and to the
 * preview pet. RandomSet and RemoveClothes build a full outfit JSON from the stylist's newOutfit
 * plus the pet colour and apply it to the stylist's player.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class barScript : MonoBehaviour
{
    /// <summary>
    /// The category currently shown; it starts as "none". Opening the same category again leaves
    /// the buttons as they are.
    /// </summary>
    private string current;
    /// <summary>
    /// Holds the item buttons from the latest open; destroyAll destroys them and empties the list.
    /// </summary>
    private List<GameObject> spawnedStuff;
    private List<string> Heads;
    private List<string> Ears;
    private List<string> Eyes;
    private List<string> Noses;
    private List<string> Mouths;
    private List<string> Eyebrows;
    private List<string> Facials;
    /// <summary>
    /// Maps a plural category key (e.g. "heads") to item key to that item's price node.
    /// </summary>
    private Dictionary<string, Dictionary<string, SimpleJSON.JSONNode>> prices;
    public GameObject container;
    public StylistHandler stylist;
    /// <summary>
    /// Flipped by each RemoveClothes call. While it is true, RandomSet builds on an empty outfit
    /// instead of the client's saved clothes.
    /// </summary>
    public bool clothesRemoved;
    public GameObject pet;
    /// <summary>
    /// The button currently shown as selected; it gets unselected() before another takes its place.
    /// </summary>
    private GameObject olditem;
    /// <summary>
    /// Set at the end of parseShopData; until then open returns without doing anything.
    /// </summary>
    private bool inited;

    public barScript()
    {
        current = "none";
        spawnedStuff = new List<GameObject>();
        // These defaults are cleared and refilled from shop data in Awake, so the list objects
        // stay the same while their contents change.
        Heads = new List<string> {
            "head01",
            "head02",
            "head03",
            "head04",
            "head05",
            "head06",
            "head07",
            "head08",
            "head09",
            "head10",
            "head11",
            "head12",
            "head13",
            "head14",
            "head15",
            "head16",
            "head17",
            "head18"
        };
        Ears = new List<string> {
            "ear00",
            "ear01",
            "ear02",
            "ear03",
            "ear04",
            "ear05",
            "ear06",
            "ear07",
            "ear08",
            "ear09",
            "ear10",
            "ear11",
            "ear12",
            "ear13",
            "ear14",
            "ear15",
            "ear16",
            "ear17",
            "ear18",
            "ear19"
        };
        Eyes = new List<string> {
            "eye35",
            "eye36",
            "eye32",
            "eye33",
            "eye34",
            "eye17",
            "eye18",
            "eye19",
            "eye20",
            "eye21",
            "eye22",
            "eye23",
            "eye24",
            "eye25",
            "eye26",
            "eye27",
            "eye28",
            "eye29",
            "eye30",
            "eye31",
            "eye01",
            "eyeball",
            "eye02",
            "eye03",
            "eye04",
            "eye05",
            "eye06",
            "eye07",
            "eye08",
            "eye09",
            "eye10",
            "eye11",
            "eye12",
            "eye13",
            "eye14",
            "eye15",
            "eye16"
        };
        Noses = new List<string> {
            "nose30",
            "nose02",
            "nose03",
            "nose04",
            "nose05",
            "nose06",
            "nose07",
            "nose08",
            "nose09",
            "nose10",
            "nose11",
            "nose12",
            "nose13",
            "nose14",
            "nose15",
            "nose16",
            "nose17",
            "nose18",
            "nose19"
        };
        Mouths = new List<string> {
            "mouth30",
            "mouth02",
            "mouth03",
            "mouth04",
            "mouth05",
            "mouth06",
            "mouth07",
            "mouth08",
            "mouth09",
            "mouth10",
            "mouth11",
            "mouth12",
            "mouth13",
            "mouth14",
            "mouth15",
            "mouth16",
            "mouth17",
            "mouth18",
            "mouth19",
            "mouth20",
            "mouth21"
        };
        Eyebrows = new List<string> {
            "eyebrow00",
            "eyebrow01",
            "eyebrow02",
            "eyebrow03",
            "eyebrow04",
            "eyebrow05",
            "eyebrow06",
            "eyebrow07",
            "eyebrow08",
            "eyebrow09",
            "eyebrow10",
            "eyebrow11",
            "eyebrow12",
            "eyebrow13",
            "eyebrow14",
            "eyebrow15",
            "eyebrow16",
            "eyebrow17",
            "eyebrow18",
            "eyebrow19",
            "eyebrow20",
            "eyebrow21"
        };
        // "none" is listed like any other facial, so it gets its own button and price entry.
        Facials = new List<string> {
            "none",
            "cute01"
        };
        prices = new Dictionary<string, Dictionary<string, SimpleJSON.JSONNode>>();
    }

    private void Awake()
    {
        parseShopData();
    }

    private void Start()
    {
    }

    private void parseShopData()
    {
        Debug.Log("parsing shop data");
        // itemsList must hold, for each plural category key, an object that maps item keys to
        // price values.
        SimpleJSON.JSONNode itemsList = ServerManager.ShopsData["stylist"]["itemsList"];
        // Plural key names point to the part lists so a single loop can refill all seven.
        Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
        dictionary.Add("heads", Heads);
        dictionary.Add("ears", Ears);
        dictionary.Add("eyes", Eyes);
        dictionary.Add("noses", Noses);
        dictionary.Add("mouths", Mouths);
        dictionary.Add("eyebrows", Eyebrows);
        dictionary.Add("facials", Facials);
        foreach (string key in dictionary.Keys)
        {
            prices[key] = new Dictionary<string, SimpleJSON.JSONNode>();
            // Clearing in place keeps Heads, Ears and the other fields pointing at the refilled
            // lists, in the order the shop data gives.
            dictionary[key].Clear();
            foreach (KeyValuePair<string, SimpleJSON.JSONNode> item in itemsList[key])
            {
                Debug.Log(item.Key);
                dictionary[key].Add(item.Key);
                // Each item key's price node is stored so open can look it up when it builds
                // buttons.
                prices[key][item.Key] = item.Value;
            }
        }
        inited = true;
    }

    public void open(string name)
    {
        if (!inited)
        {
            return;
        }
        // Buttons are rebuilt only when the category changes.
        if (name != current)
        {
            destroyAll();
            current = name;
            switch (name)
            {
                case "head":
                    foreach (string head in Heads)
                    {
                        // Each button is a new instance of the "item" prefab, parented under
                        // container.
                        GameObject headItem = (Object.Instantiate(Library.LoadAsset("item", typeof(GameObject)), container.transform) as GameObject);
                        // The button is given this bar's object so it can call itemClicked and
                        // itemDefault.
                        headItem.GetComponent<itemScript>().bar = gameObject;
                        // The third initItem argument is true for heads and ears and false for
                        // every other category.
                        headItem.GetComponent<itemScript>().initItem("head", head, true);
                        // New buttons are tinted with the preview pet's current colour.
                        headItem.GetComponent<itemScript>().initcolor(pet.GetComponent<PetSetUp>().color);
                        // The price key is the name plus "s", e.g. "head" becomes "heads",
                        // matching the keys written in parseShopData.
                        headItem.GetComponent<itemScript>().setPrice(prices[name + "s"][head]);
                        spawnedStuff.Add(headItem);
                    }
                    break;
                case "ear":
                    foreach (string ear in Ears)
                    {
                        GameObject earItem = (Object.Instantiate(Library.LoadAsset("item", typeof(GameObject)), container.transform) as GameObject);
                        earItem.GetComponent<itemScript>().bar = gameObject;
                        earItem.GetComponent<itemScript>().initItem("ear", ear, true);
                        earItem.GetComponent<itemScript>().initcolor(pet.GetComponent<PetSetUp>().color);
                        earItem.GetComponent<itemScript>().setPrice(prices[name + "s"][ear]);
                        spawnedStuff.Add(earItem);
                    }
                    break;
                case "eye":
                    foreach (string eye in Eyes)
                    {
                        GameObject eyeItem = (Object.Instantiate(Library.LoadAsset("item", typeof(GameObject)), container.transform) as GameObject);
                        eyeItem.GetComponent<itemScript>().bar = gameObject;
                        eyeItem.GetComponent<itemScript>().initItem("eye", eye, false);
                        eyeItem.GetComponent<itemScript>().initcolor(pet.GetComponent<PetSetUp>().color);
                        eyeItem.GetComponent<itemScript>().setPrice(prices[name + "s"][eye]);
                        spawnedStuff.Add(eyeItem);
                    }
                    break;
                case "nose":
                    foreach (string nose in Noses)
                    {
                        GameObject noseItem = (Object.Instantiate(Library.LoadAsset("item", typeof(GameObject)), container.transform) as GameObject);
                        noseItem.GetComponent<itemScript>().bar = gameObject;
                        noseItem.GetComponent<itemScript>().initItem("nose", nose, false);
                        noseItem.GetComponent<itemScript>().initcolor(pet.GetComponent<PetSetUp>().color);
                        noseItem.GetComponent<itemScript>().setPrice(prices[name + "s"][nose]);
                        spawnedStuff.Add(noseItem);
                    }
                    break;
                case "mouth":
                    foreach (string mouth in Mouths)
                    {
                        GameObject mouthItem = (Object.Instantiate(Library.LoadAsset("item", typeof(GameObject)), container.transform) as GameObject);
                        mouthItem.GetComponent<itemScript>().bar = gameObject;
                        mouthItem.GetComponent<itemScript>().initItem("mouth", mouth, false);
                        mouthItem.GetComponent<itemScript>().initcolor(pet.GetComponent<PetSetUp>().color);
                        mouthItem.GetComponent<itemScript>().setPrice(prices[name + "s"][mouth]);
                        spawnedStuff.Add(mouthItem);
                    }
                    break;
                case "eyebrow":
                    foreach (string eyebrow in Eyebrows)
                    {
                        GameObject eyebrowItem = (Object.Instantiate(Library.LoadAsset("item", typeof(GameObject)), container.transform) as GameObject);
                        eyebrowItem.GetComponent<itemScript>().bar = gameObject;
                        eyebrowItem.GetComponent<itemScript>().initItem("eyebrow", eyebrow, false);
                        eyebrowItem.GetComponent<itemScript>().initcolor(pet.GetComponent<PetSetUp>().color);
                        eyebrowItem.GetComponent<itemScript>().setPrice(prices[name + "s"][eyebrow]);
                        spawnedStuff.Add(eyebrowItem);
                    }
                    break;
                case "facial":
                    foreach (string facial in Facials)
                    {
                        GameObject facialItem = (Object.Instantiate(Library.LoadAsset("item", typeof(GameObject)), container.transform) as GameObject);
                        facialItem.GetComponent<itemScript>().bar = gameObject;
                        facialItem.GetComponent<itemScript>().initItem("facial", facial, false);
                        facialItem.GetComponent<itemScript>().initcolor(pet.GetComponent<PetSetUp>().color);
                        facialItem.GetComponent<itemScript>().setPrice(prices[name + "s"][facial]);
                        spawnedStuff.Add(facialItem);
                    }
                    break;
            }
            // The container tweens to local x = 0 over 0.5 seconds. A name matching no case still
            // updates current, spawns nothing, and still slides.
            container.transform.DOLocalMoveX(0f, 0.5f);
        }
    }

    public void RemoveClothes()
    {
        // When clothes are shown, the outfit is rebuilt from newOutfit and the colour alone, so
        // the player shows only the chosen face parts.
        if (!clothesRemoved)
        {
            SimpleJSON.JSONObject outfit = new SimpleJSON.JSONObject();
            foreach (string key in stylist.newOutfit.Keys)
            {
                outfit[key] = stylist.newOutfit[key];
            }
            outfit["color"] = pet.GetComponent<PetSetUp>().color;
            stylist.Player.GetComponent<PetSetUp>().setOutfit(outfit);
        }
        else
        {
            SimpleJSON.JSONObject outfit = new SimpleJSON.JSONObject();
            // When clothes were removed, the client's saved clothes are copied first, then
            // overlaid with newOutfit and the colour.
            MainFunctions.copyNode(outfit, NodeIOClient.clothes);
            foreach (string key in stylist.newOutfit.Keys)
            {
                outfit[key] = stylist.newOutfit[key];
            }
            outfit["color"] = pet.GetComponent<PetSetUp>().color;
            stylist.Player.GetComponent<PetSetUp>().setOutfit(outfit);
        }
        // The flag flips after the outfit is applied, so consecutive calls alternate between the
        // two branches.
        clothesRemoved = !clothesRemoved;
    }

    public void RandomSet()
    {
        if (olditem != null)
        {
            olditem.GetComponent<itemScript>().unselected();
        }
        // These keys are singular, matching outfit and itemScript type names, unlike the plural
        // keys used in parseShopData.
        Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
        dictionary.Add("head", Heads);
        dictionary.Add("ear", Ears);
        dictionary.Add("eye", Eyes);
        dictionary.Add("nose", Noses);
        dictionary.Add("mouth", Mouths);
        dictionary.Add("eyebrow", Eyebrows);
        dictionary.Add("facial", Facials);
        SimpleJSON.JSONObject outfit = new SimpleJSON.JSONObject();
        if (!clothesRemoved)
        {
            MainFunctions.copyNode(outfit, NodeIOClient.clothes);
        }
        // With int bounds, Random.Range excludes the upper bound, so the colour falls in 0 to
        // 16777214, within 24 bits.
        outfit["color"] = Random.Range(0, 16777215);
        // The preview pet is recoloured before the parts are chosen; the same colour goes into the
        // player's outfit.
        pet.GetComponent<PlayerCustom>().setColor(outfit["color"]);
        MainFunctions.spawnEffect("MagicPoof", pet.transform.position);
        // The current selections go in first, so categories that are not randomized keep their
        // chosen part.
        foreach (string key in stylist.newOutfit.Keys)
        {
            outfit[key] = stylist.newOutfit[key];
        }
        foreach (string category in dictionary.Keys)
        {
            // The open category is left out here because it is set through the itemClicked call at
            // the end.
            // An empty category list (none in the shop data) is skipped and keeps what it has.
            if (category != current && dictionary[category].Count > 0)
            {
                // Picks an index from 0 to Count − 1 in the category's list.
                string part = dictionary[category][Random.Range(0, dictionary[category].Count)];
                // Only categories already present in newOutfit are changed; any others are left
                // untouched.
                if (stylist.newOutfit.ContainsKey(category))
                {
                    stylist.newOutfit[category] = part;
                    outfit[category] = part;
                }
            }
        }
        stylist.Player.GetComponent<PetSetUp>().setOutfit(outfit);
        // A random button from the open category is picked, so container must hold buttons from an
        // earlier open.
        itemScript randomItem = container.transform.GetChild(Random.Range(0, container.transform.childCount)).GetComponent<itemScript>();
        // itemClicked sets the open category's part, highlights that button, and updates both the
        // stylist and the preview pet.
        itemClicked(randomItem.gameObject, randomItem.type, randomItem.item);
    }

    public void itemClicked(GameObject obj, string type, string item)
    {
        if (olditem != null)
        {
            olditem.GetComponent<itemScript>().unselected();
        }
        olditem = obj;
        // The clicked button becomes the highlighted one before the outfit is changed.
        olditem.GetComponent<itemScript>().selected();
        stylist.changeOutfit(type, item);
        // The same choice goes to both the stylist's outfit and the preview pet so the two stay in
        // step.
        pet.GetComponent<PlayerCustom>().changeOutfit(type, item);
    }

    /// <summary>
    /// Records obj as the current selection without calling selected() on it and without changing
    /// the outfit.
    /// </summary>
    public void itemDefault(GameObject obj)
    {
        if (olditem != null)
        {
            olditem.GetComponent<itemScript>().unselected();
        }
        olditem = obj;
    }

    /// <summary>
    /// Recolours every spawned button, e.g. after the pet colour changes.
    /// </summary>
    public void updateColors(int c)
    {
        foreach (GameObject item in spawnedStuff)
        {
            item.GetComponent<itemScript>().initcolor(c);
        }
    }

    public void destroyAll()
    {
        foreach (GameObject item in spawnedStuff)
        {
            Object.Destroy(item);
        }
        // The list is emptied after the destroy calls so later loops never touch destroyed
        // buttons.
        spawnedStuff.Clear();
    }

    private void Update()
    {
    }
}
