/*
 * Gives a fish item its behaviour once it leaves the inventory: it is set up as a carried world
 * item, dropped either into an aquarium or back into the bar it came from, and made to swim inside
 * a tank. The trigger callbacks keep fishTank pointing at the "fishHolder" collider the fish
 * overlaps, and every drop path branches on that field. A drop into a tank records the room as
 * "aq_" plus the tank id, both on the item and in the inv table, registers the fish with the tank
 * as "db_" plus its id, and queues the id for an update. Swim then restarts itself after each move
 * until its tween is killed, as itemHeldUp does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SimpleJSON;

public class fishScript : MonoBehaviour,itemCommands
{
    /// <summary>
    /// The "fishHolder" trigger the fish is over, or null when it is over none.
    /// </summary>
    public GameObject fishTank;
    private Tweener swimTween;
    /// <summary>
    /// Aquarium object the fish was last placed in; Swim and itemHeldUp act on it.
    /// </summary>
    public GameObject currentFishTank;
    /// <summary>
    /// Passed to a speed-based DOTween move, so it is a speed in units per second rather than a
    /// delay: 0.5 covers a 2-unit path in 4 seconds.
    /// </summary>
    public float swimDelay = 0.5f;
    public String effectName = "BubbleBlast";
    // Start is called before the first frame update
    void Start()
    {
        
    }
    /// <summary>
    /// Prepares this object as a carried item: it sets light, id and data from the inv entry, fills
    /// a fresh pdata, registers with the sorter at the top and disables solid colliders until the
    /// drop.
    /// </summary>
    public void itemOutOfInv(string itemid)
    {

            MainFunctions.decideLight(GetComponent<itemInfo>());
            GetComponent<itemInfo>().id = itemid;
        Debug.Log(" i set id of this item to " + itemid);
        GetComponent<itemInfo>().data = NodeIOClient.db["inv"][itemid.ToString()]["data"];
        GetComponent<itemInfo>().pdata = new JSONObject();
        MainFunctions.copyNode(GetComponent<itemInfo>().pdata,NodeIOClient.db["inv"][itemid.ToString()]["pdata"]);
            if(GetComponentInChildren<itemInfo>().shouldSort)
            {
                ItemsSorter.instance.addItem(this.gameObject);
                ItemsSorter.instance.bringMax(this.gameObject,0);
            }
            GetComponent<itemInfo>().InitItem();
             foreach(Collider2D col in GetComponentsInChildren<Collider2D>())
            {
                if(!col.isTrigger)col.enabled = false;
            }


    }

    /// <summary>
    /// Called when the carried fish is released. Over a tank it moves into that tank; otherwise it
    /// goes back into the inventory bar for its type and the world object is destroyed.
    /// </summary>
    public void itemOutOfInvDropped(string itemid)
    {
        if(fishTank != null)
        {
            aquariumScript tank = fishTank.GetComponentInParent<aquariumScript>();currentFishTank = tank.gameObject;
            itemInfo tankInfo = fishTank.GetComponentInParent<itemInfo>();
            itemInfo fishInfo = GetComponent<itemInfo>();
             foreach(Collider2D col in GetComponentsInChildren<Collider2D>())
            {
                col.enabled = true;
            }
            foreach(Rigidbody2D rgd in GetComponentsInChildren<Rigidbody2D>())
            {
                rgd.velocity = new Vector2(0,0);
            }
            // The dropped id leaves the bar matching the fish's generalType.
            if(fishInfo.generalType == "item" || fishInfo.generalType == "room" )inventoryBar.main.removeMe(itemid);
            else if(fishInfo.generalType == "clothes") clothesBar.main.removeMe(itemid);
            GetComponentInChildren<itemInfo>().id = itemid;
            // A tank whose id is 12 gives the room "aq_12"; setupInvRooms reads the same prefix
            // back.
            GetComponentInChildren<itemInfo>().room = "aq_" + tankInfo.id;
            // Assigning parent keeps the world transform, so the local scale is saved and put back
            // to keep the fish's size and facing.
            Vector3 tempscale = gameObject.transform.localScale;
            gameObject.transform.parent = tank.fishParent;
            gameObject.transform.localScale = tempscale;
            Debug.Log(transform.parent);
            tank.addFish("db_"+fishInfo.id);
            // The new room is written into the inv table too, and the id is queued once in
            // toupdateExtra.
            NodeIOClient.db["inv"][itemid]["r"] = ("aq_" +tankInfo.id);
            MainFunctions.spawnEffect(effectName,transform.position);
            if(!MainMenuHandler.main.toupdateExtra.ContainsKey(itemid))MainMenuHandler.main.toupdateExtra.Add(itemid,1);
            Swim();
        }
        else 
        {
            if(GetComponent<itemInfo>().generalType == "item" || GetComponent<itemInfo>().generalType == "room")
            {
                // The bar only redraws when it is the one open: bar number 2 for items and rooms,
                // 3 for clothes.
                inventoryBar.main.addMe(new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo>().id,gameObject.GetComponent<itemInfo>().itemName),mainBar.barnum == 2);
            }
            else if(GetComponent<itemInfo>().generalType == "clothes")
            {
                Debug.Log(clothesBar.main);
                Debug.Log(gameObject.GetComponent<itemInfo>().id);
                clothesBar.main.addMe(new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo>().id,gameObject.GetComponent<itemInfo>().itemName),mainBar.barnum == 3);
            }
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Lifting a fish out of its tank removes it from the tank's list, detaches it with its local
    /// scale kept, and stops the swim loop.
    /// </summary>
    public void itemHeldUp()
    {
        if(currentFishTank != null)
        {
            currentFishTank.GetComponent<aquariumScript>().removeFish("db_" + GetComponent<itemInfo>().id);
            Vector3 tempscale = gameObject.transform.localScale;
            transform.parent = null;
            gameObject.transform.localScale = tempscale;
            if(swimTween != null)swimTween.Kill();
        }
    }
    /// <summary>
    /// Does nothing unless the fish has a tank. Each call picks a random point in the tank and
    /// moves there in a straight line at constant speed.
    /// </summary>
    public void Swim()
    {
        if(currentFishTank != null)
        {
            Vector3 pointtogo = currentFishTank.GetComponent<aquariumScript>().getRandomPos();
            // A target to the left gives a positive x scale and one to the right a negative one,
            // flipping the sprite to face the way it swims.
            if(pointtogo.x < gameObject.transform.position.x)
            {
                gameObject.transform.localScale = new Vector3(Mathf.Abs(gameObject.transform.localScale.x),gameObject.transform.localScale.y,gameObject.transform.localScale.z);
            }
            else 
            {
                gameObject.transform.localScale = new Vector3(Mathf.Abs(gameObject.transform.localScale.x)*-1,gameObject.transform.localScale.y,gameObject.transform.localScale.z);
            }

            // The target is converted into the parent's local space and its z set to 0, so the
            // fish moves in the plane of fishParent.
            Vector3 localTarget = gameObject.transform.parent.InverseTransformPoint(pointtogo);
            localTarget = new Vector3(localTarget.x,localTarget.y,0f);
            swimTween = gameObject.transform.DOLocalMove(localTarget,swimDelay).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(()=>
            {
                // Unity's null check stops the loop once the object has been destroyed.
                if(gameObject != null){Swim();}
            });
        }
    }

    /// <summary>
    /// Sends the fish back to the bar matching its generalType and destroys the world object.
    /// </summary>
    public void itemInInv()
    {
            if(GetComponent<itemInfo>().generalType == "item" || GetComponent<itemInfo>().generalType == "room")
            {
                inventoryBar.main.addMe(new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo>().id,gameObject.GetComponent<itemInfo>().itemName),mainBar.barnum == 2);
            }
            else if(GetComponent<itemInfo>().generalType == "clothes")
            {
                Debug.Log(clothesBar.main);
                Debug.Log(gameObject.GetComponent<itemInfo>().id);
                clothesBar.main.addMe(new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo>().id,gameObject.GetComponent<itemInfo>().itemName),mainBar.barnum == 3);
            }

            Destroy(gameObject);
    }

    /// <summary>
    /// Same drop as itemOutOfInvDropped for a fish already placed in the world: it uses its own
    /// itemInfo id and removes nothing from the bars.
    /// </summary>
    public void itemPointerUp()
    {
        if(fishTank != null)
        {
            itemInfo fishInfo = GetComponent<itemInfo>();
            aquariumScript tank = fishTank.GetComponentInParent<aquariumScript>();currentFishTank = tank.gameObject;
            itemInfo tankInfo = fishTank.GetComponentInParent<itemInfo>();
             foreach(Collider2D col in GetComponentsInChildren<Collider2D>())
            {
                col.enabled = true;
            }
            foreach(Rigidbody2D rgd in GetComponentsInChildren<Rigidbody2D>())
            {
                rgd.velocity = new Vector2(0,0);
            }
            fishInfo.room = "aq_" + tankInfo.id;
            Vector3 tempscale = gameObject.transform.localScale;
            gameObject.transform.parent = tank.fishParent;
            gameObject.transform.localScale = tempscale;
            Debug.Log(transform.parent);
            tank.addFish("db_"+fishInfo.id);
            MainFunctions.spawnEffect(effectName,transform.position);
            NodeIOClient.db["inv"][fishInfo.id]["r"] = ("aq_" +tankInfo.id);
            if(!MainMenuHandler.main.toupdateExtra.ContainsKey(fishInfo.id))MainMenuHandler.main.toupdateExtra.Add(fishInfo.id,1);
            Swim();
        }
        else 
        {
            if(GetComponent<itemInfo>().generalType == "item" || GetComponent<itemInfo>().generalType == "room")
            {
                inventoryBar.main.addMe(new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo>().id,gameObject.GetComponent<itemInfo>().itemName),mainBar.barnum == 2);
            }
            else if(GetComponent<itemInfo>().generalType == "clothes")
            {
                Debug.Log(clothesBar.main);
                Debug.Log(gameObject.GetComponent<itemInfo>().id);
                clothesBar.main.addMe(new KeyValuePair<string,string>(gameObject.GetComponent<itemInfo>().id,gameObject.GetComponent<itemInfo>().itemName),mainBar.barnum == 3);
            }
            Destroy(gameObject);
        }
    }


    private void OnTriggerStay2D(Collider2D other) 
    {
        // A fish keeps the first qualifying holder and ignores others until it leaves that one.
        if(fishTank == null && other.name == "fishHolder")
        {
            aquariumScript tank = other.GetComponentInParent<aquariumScript>();
            itemInfo fishInfo = GetComponentInParent<itemInfo>();
            if(tank != null && fishInfo != null)
            {
                fishTank = other.gameObject;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other) 
    {
        // Only leaving the holder that was stored clears it; leaving any other trigger changes
        // nothing.
        if(fishTank == other.gameObject)
        {
            fishTank = null;
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
