/*
 * On Start, picks a random entry from each part list plus a random colour number, and builds a
 * SimpleJSON object from them. It then passes that object to PetSetUp.setOutfit on the same
 * GameObject. Shoes and both arm accessory slots are set to "none" directly. Hats is never read,
 * and no hat, glasses or facial key is written. The outfit dictionary holds default slot values
 * that randomize does not use. All lists are public, so their contents can differ from these
 * initial values at runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class randomizeClothes : MonoBehaviour
{
    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so every index from 0 to Count −
    /// 1 can be chosen with equal chance; an empty list makes the indexer throw.
    /// </summary>
    public List<string> Heads = new List<string> {
        "head19", "head20", "head21", "head22", "head23", "head24", "head25",
        "head26", "head27", "head28", "head29", "head30", "head31", "head32",
        "head33", "head34", "head35", "head36", "head37", "head38"
    };
    public List<string> Ears = new List<string> {
        "ear21", "ear22", "ear23", "ear24", "ear25", "ear26", "ear27", "ear28",
        "ear29", "ear30", "ear31", "ear32", "ear33", "ear34", "ear35", "ear36", "ear37"
    };
    /// <summary>
    /// Entries are in no particular order; each has the same chance, including "eyeball".
    /// </summary>
    public List<string> Eyes = new List<string> {
        "eye35", "eye36", "eye32", "eye33", "eye34", "eye17", "eye18", "eye19",
        "eye20", "eye21", "eye22", "eye23", "eye24", "eye25", "eye26", "eye27",
        "eye28", "eye29", "eye30", "eye31", "eye01", "eyeball", "eye02", "eye03",
        "eye04", "eye05", "eye06", "eye07", "eye08", "eye09", "eye10", "eye11",
        "eye12", "eye13", "eye14", "eye15", "eye16"
    };
    public List<string> Noses = new List<string> {
        "nose20", "nose21", "nose22", "nose23", "nose24", "nose25", "nose26",
        "nose27", "nose28", "nose29", "nose30", "nose31", "nose32", "nose33",
        "nose35", "nose37", "nose38", "nose39", "nose40"
    };
    public List<string> Mouths = new List<string> {
        "mouth09", "mouth23", "mouth24", "mouth25", "mouth26", "mouth27", "mouth28",
        "mouth29", "mouth30", "mouth31", "mouth32", "mouth33", "mouth34", "mouth35",
        "mouth36", "mouth37", "mouth38", "mouth39", "mouth40", "mouth41", "mouth42"
    };
    public List<string> Eyebrows = new List<string> {
        "eyebrow00", "eyebrow01", "eyebrow02", "eyebrow03", "eyebrow04", "eyebrow05",
        "eyebrow06", "eyebrow07", "eyebrow08", "eyebrow09", "eyebrow10", "eyebrow11",
        "eyebrow12", "eyebrow13", "eyebrow14", "eyebrow15", "eyebrow16", "eyebrow17",
        "eyebrow18", "eyebrow19", "eyebrow20", "eyebrow21"
    };
    /// <summary>
    /// Each of these lists starts with the single entry "none", so Shirts and Pants always yield
    /// "none" unless the lists are changed; Hats is not read by randomize.
    /// </summary>
    public List<string> Hats = new List<string> { "none" };
    public List<string> Shirts = new List<string> { "none" };
    public List<string> Pants = new List<string> { "none" };

    /// <summary>
    /// Maps each outfit slot to a default part name; nothing in this class reads it.
    /// </summary>
    public Dictionary<string, string> outfit = new Dictionary<string, string> {
        { "head", "head01" },
        { "ear", "ear01" },
        { "eye", "eye01" },
        { "nose", "nose19" },
        { "hat", "none" },
        { "pants", "none" },
        { "shoes", "none" },
        { "accsArm", "none" },
        { "accsArm2", "none" },
        { "shirt", "none" },
        { "mouth", "mouth01" },
        { "eyebrow", "eyebrow00" },
        { "facial", "none" },
        { "glasses", "none" }
    };

    void Start()
    {
        randomize();
    }

    public void randomize()
    {
        SimpleJSON.JSONNode JSONObj = new SimpleJSON.JSONObject();

        JSONObj["head"] = Heads[UnityEngine.Random.Range(0, Heads.Count)];
        // Colour is an int from 0 up to 16777214, since the upper bound is excluded.
        JSONObj["color"] = UnityEngine.Random.Range(0, 16777215);
        JSONObj["ear"] = Ears[UnityEngine.Random.Range(0, Ears.Count)];
        JSONObj["eye"] = Eyes[UnityEngine.Random.Range(0, Eyes.Count)];
        JSONObj["nose"] = Noses[UnityEngine.Random.Range(0, Noses.Count)];
        JSONObj["mouth"] = Mouths[UnityEngine.Random.Range(0, Mouths.Count)];
        JSONObj["eyebrow"] = Eyebrows[UnityEngine.Random.Range(0, Eyebrows.Count)];
        JSONObj["pants"] = Pants[UnityEngine.Random.Range(0, Pants.Count)];
        JSONObj["shirt"] = Shirts[UnityEngine.Random.Range(0, Shirts.Count)];

        JSONObj["shoes"] = "none";
        JSONObj["accsArm"] = "none";
        JSONObj["accsArm2"] = "none";

        // Requires a PetSetUp component on this GameObject, which receives the finished JSON.
        GetComponent<PetSetUp>().setOutfit(JSONObj);
    }

    void Update()
    {

    }    
}
