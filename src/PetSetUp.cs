/*
 * Builds and restyles a layered 2D character from a table of slot names to item names, such as
 * "shirt" to an asset name or an inventory reference. Each slot has one or two mount objects and a
 * cached string holding the name last instantiated there. refreshOutfit walks every slot, turns
 * "db_" and "obj_" references into asset names, and only rebuilds a mount when the resolved name
 * differs from its cache; it then raises outfitRefreshed and reapplies the body colour. Setters
 * change the table and may trigger that refresh, updateOutfit rebuilds a single slot without
 * touching the table, and the light methods pass every mount to MainFunctions while shouldLight is
 * set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Every mount field must be assigned before any refresh that reaches its slot, because each
/// rebuild enumerates the mount's transform and parents new prefabs under it.
/// </summary>
public class PetSetUp : MonoBehaviour {

    /// <summary>
    /// Gates every MainFunctions light call here, including the decideLightidk calls refreshOutfit
    /// makes on freshly built parts; when false, none of the light methods do anything.
    /// </summary>
    public bool shouldLight = false;
    /// <summary>
    /// Packed 0xRRGGBB value read by refreshColor. Only the low 24 bits are used, so any higher
    /// bits are masked away and alpha is always set to 255.
    /// </summary>
    public int color = 0xfbf606;
    /// <summary>
    /// Root searched recursively by refreshColor for objects named "color1"; it must be assigned,
    /// since tryToColor reads its transform directly.
    /// </summary>
    public GameObject PlayerBody;
    
    /// <summary>
    /// Seventeen slots with their starting values. A value is either a plain asset name, "none"
    /// (used as an asset name like any other), "db_" plus an inventory id, or "obj_" plus a JSON
    /// fragment. refreshOutfit reads all seventeen keys, so none may be removed.
    /// </summary>
    public Dictionary<string, string> outfit = new Dictionary<string, string>() {
        {"head", "head01"},
        {"ear", "ear01"},
        {"eye", "eye01"},
        {"nose", "nose19"},
        {"hat", "none"},
        {"wig","none"},
        {"pants","none"},
        {"shoes","none"},
        {"accsArm","none"},
        {"accsArm2","none"},
        {"shirt","none"},
        {"back","none"},
        {"tail","none"},
        {"mouth","mouth01"},
        {"eyebrow","eyebrow00"},
        {"facial","none"},
        {"glasses","none"}
    };

    public GameObject hatChild;
    /// <summary>
    /// Each "...ChildSet" string caches the name last instantiated under its mount. It starts
    /// empty, so the first refresh rebuilds every slot whose value is not empty.
    /// </summary>
    public string hatChildSet = "";
    public GameObject wigChild;
    public string wigChildSet = "";
    /// <summary>
    /// The shirt spans three mounts: the body piece here, plus two arm pieces loaded from the same
    /// name with "Arm2" and "Arm" suffixes.
    /// </summary>
    public GameObject shirtChild;
    public GameObject shirtArmChild;
    public GameObject shirtArm2Child;
    /// <summary>
    /// One cache covers all three shirt mounts, because they are always rebuilt together.
    /// </summary>
    public string shirtChildSet = "";
    public GameObject accsArmChild;
    public GameObject accsArm2Child;
    public string accsArmChildSet = "";
    public string accsArm2ChildSet = "";
    public GameObject pantsChild;
    /// <summary>
    /// Second pants mount; it receives a separate instance of the same pants prefab.
    /// </summary>
    public GameObject pants2Child;
    public string pantsChildSet = "";
    public GameObject shoesChild;
    /// <summary>
    /// Second shoes mount, rebuilt together with shoesChild from one prefab name.
    /// </summary>
    public GameObject shoes2Child;
    public string shoesChildSet = "";
    public GameObject headChild;
    public string headChildSet = "";

    public GameObject earChild;
    public string earChildSet = "";
    /// <summary>
    /// Second ear mount, filled with the same ear prefab as earChild and sharing earChildSet.
    /// </summary>
    public GameObject ear2Child;
    public GameObject eyeChild;
    /// <summary>
    /// Arm, leg and body objects never receive prefabs; they appear only in the three light
    /// methods.
    /// </summary>
    public GameObject armMc;
    public GameObject arm2Mc;
    public GameObject legMc;
    public GameObject leg2Mc;
    public GameObject BodyMc;
    /// <summary>
    /// Second eye mount, filled alongside eyeChild from the same prefab and sharing eyeChildSet.
    /// </summary>
    public GameObject eye2Child;
    public string eyeChildSet = "";

    public GameObject noseChild;
    public string noseChildSet = "";
    public GameObject mouthChild;
    public string mouthChildSet = "";
    public GameObject facialChild;
    public string facialChildSet = "";
    public GameObject glassesChild;
    public string glassesChildSet = "";
    public GameObject backChild;
    public string backChildSet = "";
    public GameObject tailChild;
    public string tailChildSet = "";
    public GameObject eyebrowsChild;
    /// <summary>
    /// Second eyebrow mount, sharing eyebrowsChildSet with eyebrowsChild.
    /// </summary>
    public GameObject eyebrows2Child;
    public string eyebrowsChildSet = "";

    /// <summary>
    /// Raised at the end of every refreshOutfit, and by updateOutfit when shouldRefresh is true. In
    /// refreshOutfit it fires before refreshColor runs, so listeners see new parts that are not yet
    /// recoloured.
    /// </summary>
    public UnityEngine.Events.UnityEvent outfitRefreshed = new UnityEngine.Events.UnityEvent();

    public GameObject playerCanvas;
    public Text DisplayName;

    /// <summary>
    /// Evaluated once, when the component is constructed. If NodeIOClient.db later yields a
    /// different node, this field keeps the earlier one unless it is reassigned. Every "db_" lookup
    /// reads currDb["inv"][id]["n"].
    /// </summary>
    public JSONNode currDb = NodeIOClient.db;

    /// <summary>
    /// Empty. Nothing is built on load: a caller must invoke refreshOutfit, setOutfit, or a setter
    /// with refresh set.
    /// </summary>
    void Awake() {
    }

    void Start() {
    }

    /// <summary>
    /// Shows the name canvas only when one is assigned. DisplayName must then also be assigned,
    /// because it is written without a check.
    /// </summary>
    public void setName(string playerName)
    {
        if (playerCanvas != null)
        {
            playerCanvas.SetActive(true);
            DisplayName.text = playerName;
        }
    }

    /// <summary>
    /// Clothing mounts go through LightOffChildren, which is given the mount holding the
    /// instantiated prefab. Body and face objects go through LightOff.
    /// </summary>
    public void TurnOffLight()
    {
        if (shouldLight)
        {
            MainFunctions.LightOffChildren(hatChild);
            MainFunctions.LightOffChildren(wigChild);
            MainFunctions.LightOffChildren(shirtChild);
            MainFunctions.LightOffChildren(shirtArmChild);
            MainFunctions.LightOffChildren(shirtArm2Child);
            MainFunctions.LightOffChildren(accsArmChild);
            MainFunctions.LightOffChildren(accsArm2Child);
            MainFunctions.LightOffChildren(pantsChild);
            MainFunctions.LightOffChildren(pants2Child);
            MainFunctions.LightOffChildren(shoesChild);
            MainFunctions.LightOffChildren(shoes2Child);
            MainFunctions.LightOffChildren(glassesChild);
            MainFunctions.LightOffChildren(backChild);
            MainFunctions.LightOffChildren(tailChild);

            // From here the objects are body parts and face mounts, handled by the single-object
            // LightOff rather than the children variant used for clothing above.
            MainFunctions.LightOff(headChild);
            MainFunctions.LightOff(armMc);
            MainFunctions.LightOff(arm2Mc);
            MainFunctions.LightOff(legMc);
            MainFunctions.LightOff(leg2Mc);
            MainFunctions.LightOff(BodyMc);

            MainFunctions.LightOff(earChild);
            MainFunctions.LightOff(ear2Child);
            MainFunctions.LightOff(eyeChild);
            MainFunctions.LightOff(eye2Child);
            MainFunctions.LightOff(noseChild);
            MainFunctions.LightOff(mouthChild);
            MainFunctions.LightOff(facialChild);
            MainFunctions.LightOff(eyebrowsChild);
            MainFunctions.LightOff(eyebrows2Child);
        }
    }

    /// <summary>
    /// Same split as TurnOffLight: clothing mounts use decideLightChildren, while body and face
    /// objects use decideLight. Call it after a refresh so newly parented parts are included.
    /// </summary>
    public void DecideLight()
    {
        if (shouldLight)
        {
            MainFunctions.decideLightChildren(hatChild);
            MainFunctions.decideLightChildren(wigChild);
            MainFunctions.decideLightChildren(shirtChild);
            MainFunctions.decideLightChildren(shirtArmChild);
            MainFunctions.decideLightChildren(shirtArm2Child);
            MainFunctions.decideLightChildren(accsArmChild);
            MainFunctions.decideLightChildren(accsArm2Child);
            MainFunctions.decideLightChildren(pantsChild);
            MainFunctions.decideLightChildren(pants2Child);
            MainFunctions.decideLightChildren(shoesChild);
            MainFunctions.decideLightChildren(shoes2Child);
            MainFunctions.decideLightChildren(glassesChild);
            MainFunctions.decideLightChildren(backChild);
            MainFunctions.decideLightChildren(tailChild);

            // The order here differs from the other two light methods; each call handles only its
            // own object, so the order does not change the result.
            MainFunctions.decideLight(headChild);
            MainFunctions.decideLight(earChild);
            MainFunctions.decideLight(armMc);
            MainFunctions.decideLight(arm2Mc);
            MainFunctions.decideLight(legMc);
            MainFunctions.decideLight(leg2Mc);
            MainFunctions.decideLight(BodyMc);

            MainFunctions.decideLight(ear2Child);
            MainFunctions.decideLight(eyeChild);
            MainFunctions.decideLight(eye2Child);
            MainFunctions.decideLight(noseChild);
            MainFunctions.decideLight(mouthChild);
            MainFunctions.decideLight(facialChild);
            MainFunctions.decideLight(eyebrowsChild);
            MainFunctions.decideLight(eyebrows2Child);
        }
    }

    /// <summary>
    /// Counterpart of TurnOffLight with the same set of objects and the same children-versus-single
    /// split.
    /// </summary>
    public void TurnOnLight()
    {
        if (shouldLight)
        {
            MainFunctions.LightOnChildren(hatChild);
            MainFunctions.LightOnChildren(wigChild);
            MainFunctions.LightOnChildren(shirtChild);
            MainFunctions.LightOnChildren(shirtArmChild);
            MainFunctions.LightOnChildren(shirtArm2Child);
            MainFunctions.LightOnChildren(accsArmChild);
            MainFunctions.LightOnChildren(accsArm2Child);
            MainFunctions.LightOnChildren(pantsChild);
            MainFunctions.LightOnChildren(pants2Child);
            MainFunctions.LightOnChildren(shoesChild);
            MainFunctions.LightOnChildren(shoes2Child);
            MainFunctions.LightOnChildren(glassesChild);
            MainFunctions.LightOnChildren(backChild);
            MainFunctions.LightOnChildren(tailChild);

            MainFunctions.LightOn(headChild);
            MainFunctions.LightOn(earChild);
            MainFunctions.LightOn(legMc);
            MainFunctions.LightOn(leg2Mc);
            MainFunctions.LightOn(armMc);
            MainFunctions.LightOn(arm2Mc);
            MainFunctions.LightOn(BodyMc);

            MainFunctions.LightOn(ear2Child);
            MainFunctions.LightOn(eyeChild);
            MainFunctions.LightOn(eye2Child);
            MainFunctions.LightOn(noseChild);
            MainFunctions.LightOn(mouthChild);
            MainFunctions.LightOn(facialChild);
            MainFunctions.LightOn(eyebrowsChild);
            MainFunctions.LightOn(eyebrows2Child);
        }
    }

    /// <summary>
    /// Stores an inventory reference. For example, setOneCloth("hat", "42") stores "db_42", which a
    /// later refresh resolves through currDb["inv"]["42"]["n"]. With refresh false, only the table
    /// changes and the mounts keep showing the old item.
    /// </summary>
    public void setOneCloth(string index, string item, bool refresh = false)
    {
        outfit[index] = "db_" + item;
        if (refresh)
        {
            refreshOutfit();
        }
    }
    /// <summary>
    /// Sets the slot to "none" and logs the slot key. A refresh then loads the asset named "none"
    /// from that slot's folder.
    /// </summary>
    public void remOneCloth(string index, bool refresh = false)
    {
        Debug.Log(index);
        outfit[index] = "none";
        if (refresh)
        {
            refreshOutfit();
        }
    }

    /// <summary>
    /// Replaces the whole table. Slots missing from Outfit fall back to their defaults, not to
    /// their previous values.
    /// </summary>
    public void setOutfit(JSONNode Outfit)
    {
        // Rebuilt from scratch so every key that refreshOutfit reads exists even when Outfit
        // supplies only a few slots.
        outfit = new Dictionary<string, string>() {
        {"head", "head01"},
        {"ear", "ear01"},
        {"eye", "eye01"},
        {"nose", "nose19"},
        {"hat", "none"},
        {"wig","none"},
        {"pants","none"},
        {"shoes","none"},
        {"accsArm","none"},
        {"accsArm2","none"},
        {"shirt","none"},
        {"back","none"},
        {"tail","none"},
        {"mouth","mouth01"},
        {"eyebrow","eyebrow00"},
        {"facial","none"},
        {"glasses","none"}
    };
        // Copies every key except "color" as a string. The indexer adds keys that are not in the
        // defaults, but refreshOutfit never reads such keys.
        foreach (var i in Outfit)
        {
            if (i.Key != "color")
                outfit[i.Key] = (string)i.Value;
        }
        // Converted from the JSON node to an int. The first refreshColor tints the parts that
        // already exist, and refreshOutfit ends with a second refreshColor that covers any part it
        // rebuilt.
        color = Outfit["color"];
        refreshColor();
        refreshOutfit();
    }

    /// <summary>
    /// Reads colour and the eight face slots from PlayerPrefs, each with the same default as the
    /// table. Clothing slots are left unchanged, and nothing is redrawn, so refreshColor and
    /// refreshOutfit must follow for the loaded values to show.
    /// </summary>
    void tryToLoadOutfitandColor()
    {
        color = PlayerPrefs.GetInt("outfit.color", 0xfbf606);
        outfit["head"] = PlayerPrefs.GetString("outfit.head", "head01");
        outfit["ear"] = PlayerPrefs.GetString("outfit.ear", "ear01");
        outfit["eye"] = PlayerPrefs.GetString("outfit.eye", "eye01");
        outfit["nose"] = PlayerPrefs.GetString("outfit.nose", "nose19");
        outfit["mouth"] = PlayerPrefs.GetString("outfit.mouth", "mouth01");
        outfit["eyebrow"] = PlayerPrefs.GetString("outfit.eyebrow", "eyebrow00");
        outfit["facial"] = PlayerPrefs.GetString("outfit.facial", "none");
        outfit["glasses"] = PlayerPrefs.GetString("outfit.glasses", "none");
}

    /// <summary>
    /// Stores the packed colour and repaints at once, without rebuilding any part.
    /// </summary>
    public void setColor(int c)
    {
        color = c;
        refreshColor();
    }

    /// <summary>
    /// Writes the value exactly as given, without the "db_" prefix setOneCloth adds, then always
    /// runs a full refresh.
    /// </summary>
    public void changeOutfit(string type, string item)
    {
        outfit[type] = item;
        refreshOutfit();
    }

    /// <summary>
    /// Splits the packed colour into bytes. Shift binds tighter than &amp;, so each line is (color
    /// &gt;&gt; n) &amp; 0xFF.
    /// </summary>
    public void refreshColor()
    {
        // For the default 0xfbf606: r = 0xfb = 251, g = 0xf6 = 246, b = 0x06 = 6.
        byte r = (byte)(color >> 16 & 0xFF);
        byte g = (byte)(color >> 8 & 0xFF);
        byte b = (byte)(color & 0xFF);
        tryToColor(PlayerBody, r, g, b);
    }

    /// <summary>
    /// Depth-first walk over every descendant of obj, at any depth, not only direct children.
    /// </summary>
    void tryToColor(GameObject obj, byte r, byte g, byte b)
    {
        
        foreach (Transform child in obj.transform)
        {
            // The match is an exact, case-sensitive name compare. A "color1" object must carry a
            // SpriteRenderer, because GetComponent's result is used without a check.
            if(child.name=="color1")
            {
                child.GetComponent<SpriteRenderer>().color = new Color32(r, g, b, 255);
            }

            // Recursion also enters "color1" objects, so a nested "color1" under another one is
            // tinted too.
            tryToColor(child.gameObject, r, g, b);
        }
    }

    /// <summary>
    /// Rebuilds one slot from item without writing it into the outfit table, so a later
    /// refreshOutfit reapplies whatever the table holds. It never calls decideLightidk or
    /// refreshColor, so new parts keep their prefab tint until refreshColor runs.
    /// </summary>
    public void updateOutfit(string folder, string item, bool shouldRefresh = true)
    {
        // A folder that matches no case changes nothing, but outfitRefreshed still fires when
        // shouldRefresh is true.
        switch (folder)
        {
            case "shirt":
                string itshirt = item;
                // Only the text before the first underscore is tested. For "db_42", Split gives
                // "db" and Remove(0, 3) drops "db_" to leave id "42". A plain name like "shirt05"
                // has no underscore and is used as is.
                if (itshirt.Split('_')[0] == "db")
                {
                    itshirt = (string)currDb["inv"][itshirt.Remove(0, 3).ToString()]["n"];
                }
                else if (itshirt.Split('_')[0] == "obj")
                {
                    // Parses only the text between the first and second underscore as JSON and
                    // takes its "n" field as the asset name.
                    itshirt = (string)JSON.Parse(itshirt.Split('_')[1])["n"];
                }

                // The cache holds the resolved name, so two different "db_" ids that resolve to
                // the same "n" value do not rebuild the mount.
                if (shirtChildSet != itshirt)
                {
                    shirtChildSet = itshirt;
                    // Unity's Destroy takes effect at the end of the frame, so the old child still
                    // sits under the mount while the new one is added.
                    foreach (Transform child in shirtChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    // Asset paths take the form "outfit/<folder>/<name>". The instance is parented
                    // to the mount, then its local offset is cleared and its scale set to 1 so it
                    // sits exactly on the mount.
                    GameObject shirt = Instantiate(Library.LoadAsset("outfit/shirt/" + itshirt, typeof(GameObject)), shirtChild.transform) as GameObject;
                    shirt.transform.localPosition = new Vector3();

                    
                    // Taken before the arm pieces exist, so their tohide entries can be appended
                    // to this body piece's extrahide list below.
                    clothesUnequip cu1 = shirt.GetComponent<clothesUnequip>();
                    // Tests the raw item, not the resolved name. Only "db_" items get itemInfo
                    // tagged with the inventory id and this character's GameObject; "obj_" and
                    // plain items are left untagged.
                    if(item.Split('_')[0]=="db")
                    {
                        itemInfo n = shirt.GetComponent<itemInfo>();
                        if (n != null)
                        {
                            n.id = item.Remove(0, 3);
                            n.player = gameObject;
                        }
                    }
                    shirt.transform.localRotation = new Quaternion();
                    shirt.transform.localScale = new Vector3(1, 1, 1);

                    foreach (Transform child in shirtArmChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    // The "Arm2" prefab goes under shirtArmChild, and the "Arm" prefab under
                    // shirtArm2Child below; the suffixes are crossed relative to the mount names.
                    GameObject shirt_arm = Instantiate(Library.LoadAsset("outfit/shirt/" + itshirt + "Arm2", typeof(GameObject)), shirtArmChild.transform) as GameObject;
                    shirt_arm.transform.localPosition = new Vector3(0, 0, 0);
                    shirt_arm.transform.localRotation = new Quaternion();
                    shirt_arm.transform.localScale = new Vector3(1, 1, 1);
                    // Links one way only: the body piece lists the arm's tohide, while the arm
                    // pieces get nothing back. Both objects must have clothesUnequip for any link
                    // to be made.
                    if (cu1 != null)
                    {
                        clothesUnequip cu2 = shirt_arm.GetComponent<clothesUnequip>();
                        if (cu2 != null)
                        {
                            cu1.extrahide.Add(cu2.tohide);
                        }
                    }

                    foreach (Transform child in shirtArm2Child.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    // Second arm piece, linked to the body piece in the same one-way manner as the
                    // first.
                    GameObject shirt_arm2 = Instantiate(Library.LoadAsset("outfit/shirt/" + itshirt + "Arm", typeof(GameObject)), shirtArm2Child.transform) as GameObject;
                    shirt_arm2.transform.localPosition = new Vector3(0, 0, 0);
                    shirt_arm2.transform.localRotation = new Quaternion();
                    shirt_arm2.transform.localScale = new Vector3(1, 1, 1);
                    if (cu1 != null)
                    {
                        clothesUnequip cu2 = shirt_arm2.GetComponent<clothesUnequip>();
                        if (cu2 != null)
                        {
                            cu1.extrahide.Add(cu2.tohide);
                        }
                    }

                }
                break;
            case "pants":
                string itpants = item;
                if (itpants.Split('_')[0] == "db")
                {
                    itpants = (string)currDb["inv"][itpants.Remove(0, 3).ToString()]["n"];
                }
                else if (itpants.Split('_')[0] == "obj")
                {
                    itpants = (string)JSON.Parse(itpants.Split('_')[1])["n"];
                }
                // Both pants mounts share pantsChildSet and are cleared and refilled together from
                // one prefab name.
                if (pantsChildSet != itpants)
                {
                    pantsChildSet = itpants;
                    foreach (Transform child in pantsChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    foreach (Transform child in pants2Child.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject pants = Instantiate(Library.LoadAsset("outfit/pants/" + pantsChildSet, typeof(GameObject)), pantsChild.transform) as GameObject;
                    // A separate instance of the same prefab for the second mount, so each mount
                    // owns its own components.
                    GameObject pants2 = Instantiate(Library.LoadAsset("outfit/pants/" + pantsChildSet, typeof(GameObject)), pants2Child.transform) as GameObject;

                    pants.transform.localPosition = new Vector3();
                    pants2.transform.localPosition = new Vector3();

                    
                    clothesUnequip cu1 = pants.GetComponent<clothesUnequip>();
                    if(item.Split('_')[0]=="db")
                    {
                        itemInfo n = pants.GetComponent<itemInfo>();
                        itemInfo n2 = pants2.GetComponent<itemInfo>();
                        if (n != null)
                        {
                            n.id = item.Remove(0, 3);
                            n.player = gameObject;
                        }
                        if (n2 != null)
                        {
                            n2.id = item.Remove(0, 3);
                            n2.player = gameObject;
                        }
                    }


                    pants.transform.localRotation = new Quaternion();
                    pants.transform.localScale = new Vector3(1, 1, 1);
                    pants2.transform.localRotation = new Quaternion();
                    pants2.transform.localScale = new Vector3(1, 1, 1);
                    // Unlike the shirt, the link runs both ways: each pants instance lists the
                    // other's tohide in its extrahide.
                    if (cu1 != null)
                    {
                        clothesUnequip cu2 = pants2.GetComponent<clothesUnequip>();
                        if (cu2 != null)
                        {
                            cu1.extrahide.Add(cu2.tohide);
                            cu2.extrahide.Add(cu1.tohide);
                        }
                    }

                }
                break;
            case "shoes":
                string itshoes = item;
                if (itshoes.Split('_')[0] == "db")
                {
                    itshoes = (string)currDb["inv"][itshoes.Remove(0, 3).ToString()]["n"];
                }
                else if (itshoes.Split('_')[0] == "obj")
                {
                    itshoes = (string)JSON.Parse(itshoes.Split('_')[1])["n"];
                }
                // Same two-mount, two-way pattern as pants, using the "outfit/shoes/" folder.
                if (shoesChildSet != itshoes)
                {
                    shoesChildSet = itshoes;
                    foreach (Transform child in shoesChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    foreach (Transform child in shoes2Child.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject shoes = Instantiate(Library.LoadAsset("outfit/shoes/" + shoesChildSet, typeof(GameObject)), shoesChild.transform) as GameObject;
                    GameObject shoes2 = Instantiate(Library.LoadAsset("outfit/shoes/" + shoesChildSet, typeof(GameObject)), shoes2Child.transform) as GameObject;

                    shoes.transform.localPosition = new Vector3();
                    shoes2.transform.localPosition = new Vector3();

                    clothesUnequip cu1 = shoes.GetComponent<clothesUnequip>();
                    if(item.Split('_')[0]=="db")
                    {
                        itemInfo n = shoes.GetComponent<itemInfo>();
                        itemInfo n2 = shoes2.GetComponent<itemInfo>();
                        if (n != null)
                        {
                            n.id = item.Remove(0, 3);
                            n.player = gameObject;
                        }
                        if (n2 != null)
                        {
                            n2.id = item.Remove(0, 3);
                            n2.player = gameObject;
                        }
                    }


                    shoes.transform.localRotation = new Quaternion();
                    shoes.transform.localScale = new Vector3(1, 1, 1);
                    shoes2.transform.localRotation = new Quaternion();
                    shoes2.transform.localScale = new Vector3(1, 1, 1);
                    if (cu1 != null)
                    {
                        clothesUnequip cu2 = shoes2.GetComponent<clothesUnequip>();
                        if (cu2 != null)
                        {
                            cu1.extrahide.Add(cu2.tohide);
                            cu2.extrahide.Add(cu1.tohide);
                        }
                    }

                }
                break;

            // Compares item against the cache but builds the path from outfit["head"], so the
            // table must already hold the same value. No "db_" or "obj_" resolution happens for
            // this slot.
            case "head":
                if (headChildSet != item)
                {
                    headChildSet = item;
                    foreach (Transform child in headChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject head = Instantiate(Library.LoadAsset("outfit/head/" + outfit["head"], typeof(GameObject)), headChild.transform) as GameObject;
                    head.transform.localPosition = new Vector3();
                    head.transform.localRotation = new Quaternion();
                    head.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Back items load from the "outfit/misc/" folder. As with head, the path comes from
            // outfit["back"], not from item.
            case "back":
                Debug.Log("setting back test shit");
                if (backChildSet != item)
                {
                    backChildSet = item;
                    foreach (Transform child in backChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject back = Instantiate(Library.LoadAsset("outfit/misc/" + outfit["back"], typeof(GameObject)), backChild.transform) as GameObject;
                    back.transform.localPosition = new Vector3();
                    back.transform.localRotation = new Quaternion();
                    back.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Tail shares the "outfit/misc/" folder with back and also reads its path from the
            // table rather than item.
            case "tail":
                if (tailChildSet != item)
                {
                    tailChildSet = item;
                    foreach (Transform child in tailChild.transform)
                    {
                        Destroy(child.gameObject);
                    }

                    GameObject tail = Instantiate(Library.LoadAsset("outfit/misc/" + outfit["tail"], typeof(GameObject)), tailChild.transform) as GameObject;
                    tail.transform.localPosition = new Vector3();
                    tail.transform.localRotation = new Quaternion();
                    tail.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Resolves "db_" references only. An "obj_" value here is treated as a plain asset
            // name, unlike in refreshOutfit.
            case "hat":
                string ithat = item;
                if (ithat.Split('_')[0] == "db")
                {
                    Debug.Log("hat source is db");
                    ithat = (string)currDb["inv"][ithat.Remove(0, 3).ToString()]["n"];
                }
                if (hatChildSet != ithat)
                {
                    hatChildSet = ithat;
                    foreach (Transform child in hatChild.transform)
                    {
                        Destroy(child.gameObject);
                    }

                    GameObject hat = Instantiate(Library.LoadAsset("outfit/hat/" + ithat, typeof(GameObject)), hatChild.transform) as GameObject;
                    hat.transform.localPosition = new Vector3();
                    if(item.Split('_')[0]=="db")
                    {
                        itemInfo n = hat.GetComponent<itemInfo>();
                        if (n != null)
                        {
                            n.id = item.Remove(0, 3);
                            n.player = gameObject;
                        }
                    }
                    hat.transform.localRotation = new Quaternion();
                    hat.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Same handling as hat: "db_" is resolved and itemInfo is tagged, while "obj_" is not
            // parsed.
            case "wig":
                string itwig = item;
                if (itwig.Split('_')[0] == "db")
                {
                    itwig = (string)currDb["inv"][itwig.Remove(0, 3).ToString()]["n"];
                }
                if (wigChildSet != itwig)
                {
                    wigChildSet = itwig;
                    foreach (Transform child in wigChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject wig = Instantiate(Library.LoadAsset("outfit/wig/" + itwig, typeof(GameObject)), wigChild.transform) as GameObject;
                    wig.transform.localPosition = new Vector3();
                    if(item.Split('_')[0]=="db")
                    {
                        itemInfo n = wig.GetComponent<itemInfo>();
                        if (n != null)
                        {
                            n.id = item.Remove(0, 3);
                            n.player = gameObject;
                        }
                    }
                    wig.transform.localRotation = new Quaternion();
                    wig.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // First arm accessory: "db_" only, loaded from "outfit/accsArm/".
            case "accsArm":
                string itacca1 = item;
                if (itacca1.Split('_')[0] == "db")
                {
                    Debug.Log("accsArm source is db");
                    itacca1 = (string)currDb["inv"][itacca1.Remove(0, 3).ToString()]["n"];
                }
                if (accsArmChildSet != itacca1)
                {
                    accsArmChildSet = itacca1;
                    foreach (Transform child in accsArmChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject acca1 = Instantiate(Library.LoadAsset("outfit/accsArm/" + itacca1, typeof(GameObject)), accsArmChild.transform) as GameObject;
                    acca1.transform.localPosition = new Vector3();
                    if(item.Split('_')[0]=="db")
                    {
                        itemInfo n = acca1.GetComponent<itemInfo>();
                        if (n != null)
                        {
                            n.id = item.Remove(0, 3);
                            n.player = gameObject;
                        }
                    }
                    acca1.transform.localRotation = new Quaternion();
                    acca1.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Uses the same "outfit/accsArm/" folder as the first arm accessory, but its own mount
            // and cache.
            case "accsArm2":
                string itacca2 = item;
                if (itacca2.Split('_')[0] == "db")
                {
                    Debug.Log("accsArm2 source is db");
                    itacca2 = (string)currDb["inv"][itacca2.Remove(0, 3).ToString()]["n"];
                }
                if (accsArm2ChildSet != itacca2)
                {
                    accsArm2ChildSet = itacca2;
                    foreach (Transform child in accsArm2Child.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject accsarm2 = Instantiate(Library.LoadAsset("outfit/accsArm/" + itacca2, typeof(GameObject)), accsArm2Child.transform) as GameObject;
                    accsarm2.transform.localPosition = new Vector3();
                    if(item.Split('_')[0]=="db")
                    {
                        itemInfo n = accsarm2.GetComponent<itemInfo>();
                        if (n != null)
                        {
                            n.id = item.Remove(0, 3);
                            n.player = gameObject;
                        }
                    }
                    accsarm2.transform.localRotation = new Quaternion();
                    accsarm2.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Face slots use item directly as the asset name. Both ear mounts are rebuilt from one
            // name.
            case "ear":
                if (earChildSet != item)
                {
                    earChildSet = item;
                    foreach (Transform child in earChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject ear1 = Instantiate(Library.LoadAsset("outfit/ear/" + earChildSet, typeof(GameObject)), earChild.transform) as GameObject;
                    ear1.transform.localPosition = new Vector3();
                    ear1.transform.localRotation = new Quaternion();
                    ear1.transform.localScale = new Vector3(1, 1, 1);
                    foreach (Transform child in ear2Child.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject ear2 = Instantiate(Library.LoadAsset("outfit/ear/" + earChildSet, typeof(GameObject)), ear2Child.transform) as GameObject;
                    ear2.transform.localPosition = new Vector3();
                    ear2.transform.localRotation = new Quaternion();
                    ear2.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Two eye mounts, filled from one prefab name under the single eyeChildSet cache.
            case "eye":
                if (eyeChildSet != item)
                {
                    eyeChildSet = item;
                    foreach (Transform child in eyeChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject eye1 = Instantiate(Library.LoadAsset("outfit/eye/" + eyeChildSet, typeof(GameObject)), eyeChild.transform) as GameObject;
                    eye1.transform.localPosition = new Vector3();
                    eye1.transform.localRotation = new Quaternion();
                    eye1.transform.localScale = new Vector3(1, 1, 1);
                    foreach (Transform child in eye2Child.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject eye2 = Instantiate(Library.LoadAsset("outfit/eye/" + eyeChildSet, typeof(GameObject)), eye2Child.transform) as GameObject;
                    eye2.transform.localPosition = new Vector3();
                    eye2.transform.localRotation = new Quaternion();
                    eye2.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Rebuilds eyebrows2Child first, then eyebrowsChild. Each instance is independent, so
            // the order has no effect.
            case "eyebrow":
                if (eyebrowsChildSet != item)
                {
                    eyebrowsChildSet = item;
                    foreach (Transform child in eyebrows2Child.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject brow2 = Instantiate(Library.LoadAsset("outfit/eyebrow/" + eyebrowsChildSet, typeof(GameObject)), eyebrows2Child.transform) as GameObject;
                    brow2.transform.localPosition = new Vector3();
                    brow2.transform.localRotation = new Quaternion();
                    brow2.transform.localScale = new Vector3(1, 1, 1);
                    foreach (Transform child in eyebrowsChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject brow1 = Instantiate(Library.LoadAsset("outfit/eyebrow/" + eyebrowsChildSet, typeof(GameObject)), eyebrowsChild.transform) as GameObject;
                    brow1.transform.localPosition = new Vector3();
                    brow1.transform.localRotation = new Quaternion();
                    brow1.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Nose, mouth, glasses and facial each fill a single mount from item with no prefix
            // resolution.
            case "nose":
                if (noseChildSet != item)
                {
                    noseChildSet = item;
                    foreach (Transform child in noseChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject nose = Instantiate(Library.LoadAsset("outfit/nose/" + noseChildSet, typeof(GameObject)), noseChild.transform) as GameObject;
                    nose.transform.localPosition = new Vector3();
                    nose.transform.localRotation = new Quaternion();
                    nose.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            case "mouth":
                if (mouthChildSet != item)
                {
                    mouthChildSet = item;
                    foreach (Transform child in mouthChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject mouth = Instantiate(Library.LoadAsset("outfit/mouth/" + mouthChildSet, typeof(GameObject)), mouthChild.transform) as GameObject;
                    mouth.transform.localPosition = new Vector3();
                    mouth.transform.localRotation = new Quaternion();
                    mouth.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            case "glasses":
                if (glassesChildSet != item)
                {
                    glassesChildSet = item;
                    foreach (Transform child in glassesChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject glasses = Instantiate(Library.LoadAsset("outfit/glasses/" + glassesChildSet, typeof(GameObject)), glassesChild.transform) as GameObject;
                    glasses.transform.localPosition = new Vector3();
                    glasses.transform.localRotation = new Quaternion();
                    glasses.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            case "facial":
                if (facialChildSet != item)
                {
                    facialChildSet = item;
                    foreach (Transform child in facialChild.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    GameObject facial = Instantiate(Library.LoadAsset("outfit/facial/" + facialChildSet, typeof(GameObject)), facialChild.transform) as GameObject;
                    facial.transform.localPosition = new Vector3();
                    facial.transform.localRotation = new Quaternion();
                    facial.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
        }
        // Fired even when no case matched or the cache skipped every rebuild.
        if (shouldRefresh)
        {
            outfitRefreshed.Invoke();
        }
    }

    /// <summary>
    /// Brings every mount in line with the outfit table. The table must hold all seventeen keys;
    /// setOutfit keeps that true by rebuilding defaults before merging. A slot whose resolved name
    /// equals its cache is left untouched, so repeated calls with an unchanged table rebuild
    /// nothing and only raise the event and recolour.
    /// </summary>
    public void refreshOutfit()
    {
        // Resolution order: "db_" looks up currDb["inv"][id]["n"], "obj_" parses the JSON segment,
        // and anything else is used as the asset name.
        string itshirt = outfit["shirt"];
        if (outfit["shirt"].Split('_')[0] == "db")
        {
            itshirt = (string)currDb["inv"][itshirt.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["shirt"].Split('_')[0] == "obj")
        {
            itshirt = (string)JSON.Parse(outfit["shirt"].Split('_')[1])["n"];
        }
        // The cache stores the resolved name, so switching between two references that resolve to
        // the same asset does not rebuild the shirt.
        if (shirtChildSet != itshirt)
        {
            shirtChildSet = itshirt;
            foreach (Transform child in shirtChild.transform)
            {
                Destroy(child.gameObject);
            }
            Debug.Log("shirt = " + itshirt);
            GameObject shirt = Instantiate(Library.LoadAsset("outfit/shirt/" + itshirt, typeof(GameObject)), shirtChild.transform) as GameObject;
            shirt.transform.localPosition = new Vector3();

            clothesUnequip cu1 = shirt.GetComponent<clothesUnequip>();
            if(outfit["shirt"].Split('_')[0]=="db")
            {
                itemInfo n = shirt.GetComponent<itemInfo>();
                if (n != null)
                {
                    // The id is the raw table value minus its "db_" prefix, for example "db_42"
                    // becomes "42".
                    n.id = outfit["shirt"].Remove(0, 3);
                    n.player = gameObject;
                }
            }
            shirt.transform.localRotation = new Quaternion();
            shirt.transform.localScale = new Vector3(1, 1, 1);

            foreach (Transform child in shirtArmChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject shirt_arm = Instantiate(Library.LoadAsset("outfit/shirt/" + itshirt + "Arm2", typeof(GameObject)), shirtArmChild.transform) as GameObject;
            shirt_arm.transform.localPosition = new Vector3(0, 0, 0);
            shirt_arm.transform.localRotation = new Quaternion();
            shirt_arm.transform.localScale = new Vector3(1, 1, 1);

            if (cu1 != null)
            {
                clothesUnequip cu2 = shirt_arm.GetComponent<clothesUnequip>();
                if (cu2 != null)
                {
                    cu1.extrahide.Add(cu2.tohide);
                }
            }

            foreach (Transform child in shirtArm2Child.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject shirt_arm2 = Instantiate(Library.LoadAsset("outfit/shirt/" + itshirt + "Arm", typeof(GameObject)), shirtArm2Child.transform) as GameObject;
            shirt_arm2.transform.localPosition = new Vector3(0, 0, 0);
            shirt_arm2.transform.localRotation = new Quaternion();
            shirt_arm2.transform.localScale = new Vector3(1, 1, 1);

            if (cu1 != null)
            {
                clothesUnequip cu2 = shirt_arm2.GetComponent<clothesUnequip>();
                if (cu2 != null)
                {
                    cu1.extrahide.Add(cu2.tohide);
                }
            }

            // Only the freshly built instances get their lighting decided here; mounts skipped by
            // the cache are not re-evaluated.
            if (shouldLight)
            {
                MainFunctions.decideLightidk(shirt_arm2);
                MainFunctions.decideLightidk(shirt_arm);
                MainFunctions.decideLightidk(shirt);
            }

        }

        // Same resolve-compare-rebuild sequence as the shirt, for both pants mounts.
        string itpants = outfit["pants"];
        if (outfit["pants"].Split('_')[0] == "db")
        {
            itpants = (string)currDb["inv"][itpants.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["pants"].Split('_')[0] == "obj")
        {
            itpants = (string)JSON.Parse(outfit["pants"].Split('_')[1])["n"];
        }
        if (pantsChildSet != itpants)
        {
            pantsChildSet = itpants;
            foreach (Transform child in pantsChild.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in pants2Child.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject pants = Instantiate(Library.LoadAsset("outfit/pants/" + pantsChildSet, typeof(GameObject)), pantsChild.transform) as GameObject;
            GameObject pants2 = Instantiate(Library.LoadAsset("outfit/pants/" + pantsChildSet, typeof(GameObject)), pants2Child.transform) as GameObject;

            pants.transform.localPosition = new Vector3();
            pants2.transform.localPosition = new Vector3();


            clothesUnequip cu1 = pants.GetComponent<clothesUnequip>();
            if(outfit["pants"].Split('_')[0]=="db")
            {
                itemInfo n = pants.GetComponent<itemInfo>();
                itemInfo n2 = pants2.GetComponent<itemInfo>();
                if (n != null)
                {
                    n.id = outfit["pants"].Remove(0, 3);
                    n.player = gameObject;
                }
                if (n2 != null)
                {
                    n2.id = outfit["pants"].Remove(0, 3);
                    n2.player = gameObject;
                }
            }


            pants.transform.localRotation = new Quaternion();
            pants.transform.localScale = new Vector3(1, 1, 1);
            pants2.transform.localRotation = new Quaternion();
            pants2.transform.localScale = new Vector3(1, 1, 1);
            if (cu1 != null)
            {
                clothesUnequip cu2 = pants2.GetComponent<clothesUnequip>();
                if (cu2 != null)
                {
                    cu1.extrahide.Add(cu2.tohide);
                    cu2.extrahide.Add(cu1.tohide);
                }
            }

            if (shouldLight)
            {
                MainFunctions.decideLightidk(pants);
                MainFunctions.decideLightidk(pants2);

            }
        }

        // Logs the raw value and, for "db_" items, the matching inventory entry before resolving.
        string itshoes = outfit["shoes"];
        Debug.Log(itshoes);
        if (outfit["shoes"].Split('_')[0] == "db")
        {
            Debug.Log(currDb["inv"][itshoes.Remove(0, 3).ToString()]["n"]);
            Debug.Log(currDb["inv"].ToString());
            itshoes = (string)currDb["inv"][itshoes.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["shoes"].Split('_')[0] == "obj")
        {
            itshoes = (string)JSON.Parse(outfit["shoes"].Split('_')[1])["n"];
        }
        Debug.Log(itshoes);
        if (shoesChildSet != itshoes)
        {
            shoesChildSet = itshoes;
            foreach (Transform child in shoesChild.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in shoes2Child.transform)
            {
                Destroy(child.gameObject);
            }
            Debug.Log(shoesChildSet);
            GameObject shoes = Instantiate(Library.LoadAsset("outfit/shoes/" + shoesChildSet, typeof(GameObject)), shoesChild.transform) as GameObject;
            GameObject shoes2 = Instantiate(Library.LoadAsset("outfit/shoes/" + shoesChildSet, typeof(GameObject)), shoes2Child.transform) as GameObject;

            shoes.transform.localPosition = new Vector3();
            shoes2.transform.localPosition = new Vector3();

            clothesUnequip cu1 = shoes.GetComponent<clothesUnequip>();
            if(outfit["shoes"].Split('_')[0]=="db")
            {
                itemInfo n = shoes.GetComponent<itemInfo>();
                itemInfo n2 = shoes2.GetComponent<itemInfo>();
                if (n != null)
                {
                    n.id = outfit["shoes"].Remove(0, 3);
                    n.player = gameObject;
                }
                if (n2 != null)
                {
                    n2.id = outfit["shoes"].Remove(0, 3);
                    n2.player = gameObject;
                }
            }

            shoes.transform.localRotation = new Quaternion();
            shoes.transform.localScale = new Vector3(1, 1, 1);
            shoes2.transform.localRotation = new Quaternion();
            shoes2.transform.localScale = new Vector3(1, 1, 1);
            if (cu1 != null)
            {
                clothesUnequip cu2 = shoes2.GetComponent<clothesUnequip>();
                if (cu2 != null)
                {
                    cu1.extrahide.Add(cu2.tohide);
                    cu2.extrahide.Add(cu1.tohide);
                }
            }
            if (shouldLight)
            {
                MainFunctions.decideLightidk(shoes);

                MainFunctions.decideLightidk(shoes2);
            }
        }

        // Head is compared and loaded by raw table value with no prefix handling.
        if (headChildSet != outfit["head"])
        {
            headChildSet = outfit["head"];
            foreach (Transform child in headChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject head = Instantiate(Library.LoadAsset("outfit/head/" + outfit["head"], typeof(GameObject)), headChild.transform) as GameObject;
            head.transform.localPosition = new Vector3();
            head.transform.localRotation = new Quaternion();
            head.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(head);
        }
        // Unlike updateOutfit, this path also parses "obj_" values for the hat.
        string ithat = outfit["hat"];
        Debug.Log("actually using " + outfit["hat"].Split('_')[0] + " for hat");
        if (outfit["hat"].Split('_')[0] == "db")
        {
            ithat = (string)currDb["inv"][ithat.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["hat"].Split('_')[0] == "obj")
        {
            ithat = (string)JSON.Parse(outfit["hat"].Split('_')[1])["n"];
        }

        if (hatChildSet != ithat)
        {
            hatChildSet = ithat;
            foreach (Transform child in hatChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject hat = Instantiate(Library.LoadAsset("outfit/hat/" + ithat, typeof(GameObject)), hatChild.transform) as GameObject;
            hat.transform.localPosition = new Vector3();
            if(outfit["hat"].Split('_')[0]=="db")
            {
                itemInfo n = hat.GetComponent<itemInfo>();
                if (n != null)
                {
                    n.id = outfit["hat"].Remove(0, 3);
                    n.player = gameObject;
                }
            }
            hat.transform.localRotation = new Quaternion();
            hat.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(hat);
        }

        // Wig follows the hat pattern, including "obj_" parsing and itemInfo tagging for "db_"
        // items.
        string itwig = outfit["wig"];
        Debug.Log("actually using " + outfit["wig"].Split('_')[0] + " for wig");
        if (outfit["wig"].Split('_')[0] == "db")
        {
            itwig = (string)currDb["inv"][itwig.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["wig"].Split('_')[0] == "obj")
        {
            itwig = (string)JSON.Parse(outfit["wig"].Split('_')[1])["n"];
        }
        if (wigChildSet != itwig)
        {
            wigChildSet = itwig;
            foreach (Transform child in wigChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject wig = Instantiate(Library.LoadAsset("outfit/wig/" + itwig, typeof(GameObject)), wigChild.transform) as GameObject;
            wig.transform.localPosition = new Vector3();
            if(outfit["wig"].Split('_')[0]=="db")
            {
                itemInfo n = wig.GetComponent<itemInfo>();
                if (n != null)
                {
                    n.id = outfit["wig"].Remove(0, 3);
                    n.player = gameObject;
                }
            }
            wig.transform.localRotation = new Quaternion();
            wig.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(wig);
        }

        // First arm accessory, resolved the same way and loaded from "outfit/accsArm/".
        string itacca1 = outfit["accsArm"];
        Debug.Log("actually using " + outfit["accsArm"].Split('_')[0] + " for accsArm");
        if (outfit["accsArm"].Split('_')[0] == "db")
        {
            itacca1= (string)currDb["inv"][itacca1.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["accsArm"].Split('_')[0] == "obj")
        {
            itacca1 = (string)JSON.Parse(outfit["accsArm"].Split('_')[1])["n"];
        }
        if (accsArmChildSet != itacca1)
        {
            accsArmChildSet = itacca1;
            foreach (Transform child in accsArmChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject acca1 = Instantiate(Library.LoadAsset("outfit/accsArm/" + itacca1, typeof(GameObject)), accsArmChild.transform) as GameObject;
            acca1.transform.localPosition = new Vector3();
            if(outfit["accsArm"].Split('_')[0]=="db")
            {
                itemInfo n = acca1.GetComponent<itemInfo>();
                if (n != null)
                {
                    n.id = outfit["accsArm"].Remove(0, 3);
                    n.player = gameObject;
                }
            }
            acca1.transform.localRotation = new Quaternion();
            acca1.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(acca1);
        }

        // Second arm accessory, sharing the accsArm folder but with its own mount and cache.
        string itacca2 = outfit["accsArm2"];
        Debug.Log("actually using " + outfit["accsArm2"].Split('_')[0] + " for accsArm2");
        if (outfit["accsArm2"].Split('_')[0] == "db")
        {
            itacca2 = (string)currDb["inv"][itacca2.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["accsArm2"].Split('_')[0] == "obj")
        {
            itacca2 = (string)JSON.Parse(outfit["accsArm2"].Split('_')[1])["n"];
        }
        if (accsArm2ChildSet != itacca2)
        {
            accsArm2ChildSet = itacca2;
            foreach (Transform child in accsArm2Child.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject acca2 = Instantiate(Library.LoadAsset("outfit/accsArm/" + itacca2, typeof(GameObject)), accsArm2Child.transform) as GameObject;
            acca2.transform.localPosition = new Vector3();
            if(outfit["accsArm2"].Split('_')[0]=="db")
            {
                itemInfo n = acca2.GetComponent<itemInfo>();
                if (n != null)
                {
                    n.id = outfit["accsArm2"].Remove(0, 3);
                    n.player = gameObject;
                }
            }
            acca2.transform.localRotation = new Quaternion();
            acca2.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(acca2);
        }

        // Back now gets full prefix resolution and itemInfo tagging, unlike updateOutfit's back
        // case.
        string itback = outfit["back"];
        if (outfit["back"].Split('_')[0] == "db")
        {
            itback = (string)currDb["inv"][itback.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["back"].Split('_')[0] == "obj")
        {
            itback = (string)JSON.Parse(outfit["back"].Split('_')[1])["n"];
        }
        if (backChildSet != itback)
        {
            backChildSet = itback;
            foreach (Transform child in backChild.transform)
            {
                Destroy(child.gameObject);
            }
            Debug.Log(itback);
            GameObject back = Instantiate(Library.LoadAsset("outfit/misc/" + itback, typeof(GameObject)), backChild.transform) as GameObject;
            back.transform.localPosition = new Vector3();
            if(outfit["back"].Split('_')[0]=="db")
            {
                itemInfo n = back.GetComponent<itemInfo>();
                if (n != null)
                {
                    n.id = outfit["back"].Remove(0, 3);
                    n.player = gameObject;
                }
            }
            back.transform.localRotation = new Quaternion();
            back.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(back);
        }

        // Tail mirrors back: resolved name, "outfit/misc/" folder, and tagging for "db_" items.
        string ittail = outfit["tail"];
        if (outfit["tail"].Split('_')[0] == "db")
        {
            ittail = (string)currDb["inv"][ittail.Remove(0, 3).ToString()]["n"];
        }
        else if (outfit["tail"].Split('_')[0] == "obj")
        {
            ittail = (string)JSON.Parse(outfit["tail"].Split('_')[1])["n"];
        }
        if (tailChildSet != ittail)
        {
            tailChildSet = ittail;
            foreach (Transform child in tailChild.transform)
            {
                Destroy(child.gameObject);
            }
            Debug.Log(ittail);
            GameObject tail = Instantiate(Library.LoadAsset("outfit/misc/" + ittail, typeof(GameObject)), tailChild.transform) as GameObject;
            tail.transform.localPosition = new Vector3();
            if(outfit["tail"].Split('_')[0]=="db")
            {
                itemInfo n = tail.GetComponent<itemInfo>();
                if (n != null)
                {
                    n.id = outfit["tail"].Remove(0, 3);
                    n.player = gameObject;
                }
            }
            tail.transform.localRotation = new Quaternion();
            tail.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(tail);
        }

        //ear
        if(earChildSet != outfit["ear"])
        {
            // Ears, eyes, eyebrows, nose, mouth, glasses and facial compare and load the raw table
            // value directly, with no prefix resolution.
            earChildSet = outfit["ear"];
            foreach (Transform child in earChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject ear1 = Instantiate(Library.LoadAsset("outfit/ear/" + outfit["ear"], typeof(GameObject)), earChild.transform) as GameObject;
            ear1.transform.localPosition = new Vector3();
            ear1.transform.localRotation = new Quaternion();
            ear1.transform.localScale = new Vector3(1, 1, 1);
            foreach (Transform child in ear2Child.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject ear2 = Instantiate(Library.LoadAsset("outfit/ear/" + outfit["ear"], typeof(GameObject)), ear2Child.transform) as GameObject;
            ear2.transform.localPosition = new Vector3();
            ear2.transform.localRotation = new Quaternion();
            ear2.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
            {
                MainFunctions.decideLightidk(ear1);
                MainFunctions.decideLightidk(ear2);
            }
        }

        // Both eye mounts are rebuilt from the same value, and both are lit when shouldLight is
        // set.
        if(eyeChildSet != outfit["eye"])
        {
            eyeChildSet = outfit["eye"];
            foreach (Transform child in eyeChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject eye1 = Instantiate(Library.LoadAsset("outfit/eye/" + outfit["eye"], typeof(GameObject)), eyeChild.transform) as GameObject;
            eye1.transform.localPosition = new Vector3();
            eye1.transform.localRotation = new Quaternion();
            eye1.transform.localScale = new Vector3(1, 1, 1);
            foreach (Transform child in eye2Child.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject eye2 = Instantiate(Library.LoadAsset("outfit/eye/" + outfit["eye"], typeof(GameObject)), eye2Child.transform) as GameObject;
            eye2.transform.localPosition = new Vector3();
            eye2.transform.localRotation = new Quaternion();
            eye2.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
            {
                MainFunctions.decideLightidk(eye1);
                MainFunctions.decideLightidk(eye2);
            }
        }
        

        // Rebuilds the second eyebrow mount first, then the first; both copies are lit afterwards.
        if(eyebrowsChildSet != outfit["eyebrow"])
        {
            eyebrowsChildSet = outfit["eyebrow"];
            foreach (Transform child in eyebrows2Child.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject brow2 = Instantiate(Library.LoadAsset("outfit/eyebrow/" + outfit["eyebrow"], typeof(GameObject)), eyebrows2Child.transform) as GameObject;
            brow2.transform.localPosition = new Vector3();
            brow2.transform.localRotation = new Quaternion();
            brow2.transform.localScale = new Vector3(1, 1, 1);
            foreach (Transform child in eyebrowsChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject brow1 = Instantiate(Library.LoadAsset("outfit/eyebrow/" + outfit["eyebrow"], typeof(GameObject)), eyebrowsChild.transform) as GameObject;
            brow1.transform.localPosition = new Vector3();
            brow1.transform.localRotation = new Quaternion();
            brow1.transform.localScale = new Vector3(1, 1, 1);

            if (shouldLight)
            {
                MainFunctions.decideLightidk(brow1);
                MainFunctions.decideLightidk(brow2);
            }
        }

        if(noseChildSet != outfit["nose"])
        {
            noseChildSet = outfit["nose"];
            foreach (Transform child in noseChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject nose = Instantiate(Library.LoadAsset("outfit/nose/" + outfit["nose"], typeof(GameObject)), noseChild.transform) as GameObject;
            nose.transform.localPosition = new Vector3();
            nose.transform.localRotation = new Quaternion();
            nose.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(nose);
        }

        // Mouth follows the same single-mount pattern as nose.
        if(mouthChildSet != outfit["mouth"])
        {
            mouthChildSet = outfit["mouth"];
            foreach (Transform child in mouthChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject mouth = Instantiate(Library.LoadAsset("outfit/mouth/" + outfit["mouth"], typeof(GameObject)), mouthChild.transform) as GameObject;
            mouth.transform.localPosition = new Vector3();
            mouth.transform.localRotation = new Quaternion();
            mouth.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(mouth);
        }

        // Glasses follow the same single-mount pattern.
        if(glassesChildSet != outfit["glasses"])
        {
            glassesChildSet = outfit["glasses"];
            foreach (Transform child in glassesChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject glasses = Instantiate(Library.LoadAsset("outfit/glasses/" + outfit["glasses"], typeof(GameObject)), glassesChild.transform) as GameObject;
            glasses.transform.localPosition = new Vector3();
            glasses.transform.localRotation = new Quaternion();
            glasses.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(glasses);
        }

        // Facial is the last single-mount slot, rebuilt only on a change of value.
        if(facialChildSet != outfit["facial"])
        {
            facialChildSet = outfit["facial"];
            foreach (Transform child in facialChild.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject facial = Instantiate(Library.LoadAsset("outfit/facial/" + outfit["facial"], typeof(GameObject)), facialChild.transform) as GameObject;
            facial.transform.localPosition = new Vector3();
            facial.transform.localRotation = new Quaternion();
            facial.transform.localScale = new Vector3(1, 1, 1);
            if (shouldLight)
                MainFunctions.decideLightidk(facial);
        }

        // Listeners run before the recolour below, so they see new parts still carrying their
        // prefab colours.
        outfitRefreshed.Invoke();
        // Recolours the whole body, which reaches the "color1" objects inside any part
        // instantiated above.
        refreshColor();
    }

    // Update is called once per frame
    void Update() {
    }
}
