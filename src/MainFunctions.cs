/*
 * Static helpers shared across scenes. They copy and compare SimpleJSON trees key by key,
 * recursing only into object children. They spawn prefabs loaded through Library at a given x and
 * y while keeping the spawned object's own z, and open the transition, loading and alert overlays.
 * They also switch item sprites between the "lightson" and "lightoff" materials according to
 * whether mainMenuMain.main.house reports dark, so the light helpers need that scene object to
 * exist whenever they run.
 */
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;
using System;
using UnityEngine.UI;
using SimpleJSON;
public class MainFunctions : MonoBehaviour
{
    
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Merges every key of from into to and keeps keys that only to has. Object children get a
    /// fresh JSONObject that is filled recursively, so the copy ends up with its own nested object
    /// containers. Arrays and leaf values are assigned directly.
    /// </summary>
    public static void copyNode(JSONNode to, JSONNode from)
    {
        foreach (var item in from)
        {
            to[item.Key] = item.Value;
            // The assignment above is replaced for object values, so nested objects in to are
            // never the same container as in from.
            if (item.Value.IsObject)
            {
                to[item.Key] = new JSONObject();
                copyNode(to[item.Key], item.Value);
            }
        }
    }

    public static void PlaySound (string n)
    {
        CameraManager.root.playSound(n);
    }
    public static GameObject spawnEffect(string effectname,Transform parent,Vector3 pos)
    {
        // The prefab comes from the "effects/" folder. Only x and y come from pos; the z the
        // instantiated object already has is kept.
        GameObject item = Instantiate(Library.LoadAsset("effects/" + effectname),parent);
        item.transform.position = new Vector3(pos.x, pos.y, item.transform.position.z);
        return item;
    }
    public static GameObject spawnPopup(string popupname, Transform parent, Vector3 pos)
    {
        GameObject item = Instantiate(Library.LoadAsset("popups/" + popupname), parent);
        item.transform.position = new Vector3(pos.x, pos.y, item.transform.position.z);
        return item;
    }
    public static bool isInRoom ()
    {
        // A null entry for the current shop counts as not in a room, and so does a present entry
        // whose "online" flag is false.
        if(ServerManager.ShopsData[ServerManager.currentShop] == null)
        {
            return false;
        }
        if(ServerManager.ShopsData[ServerManager.currentShop]["online"])
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Same placement as the parented overload, but spawns at scene root and returns nothing.
    /// </summary>
    public static void spawnEffect(string effectname, Vector3 pos)
    {
        GameObject item = Instantiate(Library.LoadAsset("effects/" + effectname));
        item.transform.position = new Vector3(pos.x, pos.y, item.transform.position.z);
    }
    public static void spawnTrans(Action callback = null,string transName = "transitionScene")
    {
        GameObject trans = Instantiate(Library.LoadAsset(transName));
        // The optional callback is handed to the transitionData component found in the spawned
        // object's children; null is passed through as is.
        trans.GetComponentInChildren<transitionData>().callback = callback;
        trans.transform.position = new Vector3(0,0,0);
    }
    public static void spawnLoading(string transName = "loadingScene")
    {

        // Spawns only when no loadingMenu.main exists, so repeated calls do not stack loading
        // overlays; removeLoading tears it down through that same instance.
        if (loadingMenu.main == null)
        {
            GameObject trans = Instantiate(Library.LoadAsset(transName));
            trans.transform.position = new Vector3(0, 0, 0);
        }
    }

    public static void removeLoading()
    {
        loadingMenu.main.destroyParent();
    }
    /// <summary>
    /// One-directional check: returns true when every key of from matches the same key in to, and
    /// ignores keys only to has. For example, from {a:1} and to {a:1,b:2} gives true, while
    /// swapping them gives false because b is missing. When one side is null, the result is true
    /// only if the other side is empty.
    /// </summary>
    public static bool compare(JSONNode to, JSONNode from)
    {
        if (to == null && from == null)
            return true;
        if (to == null)
        {
            if (from.Count == 0)
                return true;
            else
                return false;
        }
        if (from == null)
        {
            if (to.Count == 0)
                return true;
            else
                return false;
        }
        bool result = true;
        foreach (var item in from)
        {
            if (item.Value.IsObject)
            {
                // Nested objects are compared recursively, and their result replaces the running
                // result; the loop stops at the first mismatch.
                result = compare(to[item.Key], item.Value);
            }
            else if (item.Value != to[item.Key])
            {
                result = false;
            }
            if (!result)
            {
                break;
            }
        }
        return result;
    }

    public static void decideLight(GameObject item)
    {
        // The darkness state is read afresh on each call from the indoorHouse on
        // mainMenuMain.main.house.
        if (mainMenuMain.main.house.GetComponent<indoorHouse>().IsDark())
        {
            LightOff(item);
        }
        else
        {
            LightOn(item);
        }
    }
    public static void decideLightidk(GameObject item)
    {
        // Prefers the itemInfo overload when the component exists, because that path also handles
        // glowing items; other objects only get their materials swapped.
        itemInfo info = item.GetComponent<itemInfo>();
        if (info != null)
        {
            decideLight(info);
        }
        else
        {
            decideLight(item);
        }
    }
    public static void Alert(string txt,string item)
    {
        // The alert is parented under the root Canvas, and its text and item are set before Open
        // runs.
        alertScript alert = Instantiate(Library.LoadAsset("popups/Alert"),GameObject.Find("/Canvas").transform).GetComponent<alertScript>();
        alert.alertTxt = txt;
        alert.item = item;
        alert.Open();
    }

    public static void decideLight(itemInfo item)
    {
        if (mainMenuMain.main.house.GetComponent<indoorHouse>().IsDark())
        {
            LightOff(item);
        }
        else
        {
            LightOn(item);
        }
    }

    /// <summary>
    /// Acts only on direct children that carry itemInfo, via LightOffChildren or LightOnChildren.
    /// </summary>
    public static void decideLightChildren(GameObject item)
    {
        if (mainMenuMain.main.house.GetComponent<indoorHouse>().IsDark())
        {
            LightOffChildren(item);
        }
        else
        {
            LightOnChildren(item);
        }
    }

    public static void LightOff(itemInfo item)
    {
        // Glowing items switch on their glowEffect and return without touching materials. Other
        // items get "lightoff" on every SpriteRenderer except those named "iglow".
        if (item.glows)
        {
            Debug.Log(item.id);
            item.GetComponent<glowEffect>().EnableGlow();
            return;
        }
        foreach (SpriteRenderer sprite in item.GetComponentsInChildren<SpriteRenderer>())
        {
            if (sprite.name != "iglow")
                sprite.material = Library.LoadAsset<Material>("lightoff");        
        }
    }
    public static void LightOff(GameObject item)
    {
        foreach (SpriteRenderer sprite in item.GetComponentsInChildren<SpriteRenderer>())
        {
            if (sprite.name != "iglow")
                sprite.material = Library.LoadAsset<Material>("lightoff");
        }
    }

    

    public static void LightOffChildren(GameObject item)
    {
        // Walks direct children only, not deeper descendants; children without itemInfo are
        // skipped.
        foreach (Transform child in item.transform)
        {
            var x = child.GetComponent<itemInfo>();
            if (x != null)
                LightOff(x);
        }
    }

    public static void LightOnChildren(GameObject item)
    {
        foreach (Transform child in item.transform)
        {
            var x = child.GetComponent<itemInfo>();
            if (x != null)
                LightOn(x);
        }
    }


    public static void LightOn(itemInfo item)
    {
        // Glow is disabled first, and then every SpriteRenderer gets "lightson", including ones
        // named "iglow", which LightOff leaves alone.
        if (item.glows)
        {
            item.GetComponent<glowEffect>().DisableGlow();
        }
        foreach (SpriteRenderer sprite in item.GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.material = Library.LoadAsset<Material>("lightson");       
        }
    }
    /// <summary>
    /// Material swap only, with no glow handling.
    /// </summary>
    public static void LightOn(GameObject item)
    {
        foreach (SpriteRenderer sprite in item.GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.material = Library.LoadAsset<Material>("lightson");
        }
    }
    // Update is called once per frame
    void Update()
    {
    }


}
