/*
 * Drives one inventory cell: it shows an item's icon and count, picks that item as bait when
 * clicked, and can drag the item out of the bar into the house. initItem fills the cell from the
 * item's prefab and records the inventory id the cell acts on. While move is set, Update tracks
 * the pointer against the world-space y limit: above it the cell is hidden and a live copy of the
 * item follows the pointer, and below it the copy is destroyed and the cell follows instead.
 * OnPointerUp puts the cell back inside inner and, when a world copy exists, hands that copy to
 * the house, the sorter and the item's own itemCommands.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SimpleJSON;

/// <summary>
/// The same component serves any bar implementing generalBar, reached through the bar field.
/// </summary>
public class fishItem : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerDownHandler,IPointerUpHandler
{
    private string item;
    private string type;
    private bool move;
    public GameObject container;
    public GameObject bar;
    public GameObject inner;
    /// <summary>
    /// Inventory id this cell acts on; "-1" when the bar found no id for the name.
    /// </summary>
    private string itemid = "-1";
    public Text amounttxt;
    private itemInfo itminfo;
    public bool colorful;
    /// <summary>
    /// World-space y that the pointer must pass for the dragged item to leave the bar and enter the
    /// house.
    /// </summary>
    public float limit;
    private GameObject outsideItem;
    /// <summary>
    /// True while outsideItem holds a world copy created by the current drag.
    /// </summary>
    private bool itemloadedoutside;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Loads the item's prefab by name to read its itemInfo and to find its icon sprite.
    /// </summary>
    public void initItem(string typ, string itm, string itmdid, bool colors = true, int amount = 1)
    {
        colorful = colors;
        type = typ;
        item = itm;
        itminfo = Library.LoadAsset<GameObject>("items/" + itm).GetComponent<itemInfo>();
        // A count of 1 leaves the amount text as the prefab sets it; 3 shows "x3".
        if(amount != 1)amounttxt.text = "x" + amount;
        itemid = itmdid;
         
         Sprite search = findSprite(Library.LoadAsset<GameObject>("items/" + item));
         container.GetComponent<Image>().sprite = search;
         
    }

     /// <summary>
     /// Depth-first search through every child in turn; null comes back only when no branch holds
     /// a match.
     /// </summary>
     private Sprite findSprite(GameObject search)
    { 
        
        // A node named "color1" or "icon" is taken as the sprite holder; a child is checked by
        // name before the search goes into it.
        if(search.name == "color1" || search.name == "icon")
        {
            return search.GetComponent<SpriteRenderer>().sprite;
        }
        else 
        {
            foreach(Transform child in search.transform)
            {
                
                if(child.name == "color1" || child.name == "icon")
                {
                    return child.GetComponent<SpriteRenderer>().sprite;
                }
                else
                {
                    Sprite found = findSprite(child.gameObject);
                    if(found != null) return found;
                }
                
            }
        }
        
        return null;
    }

    /// <summary>
    /// Ignored while fishingScript.main.threw is true.
    /// </summary>
    public void OnPointerClick(PointerEventData p)
    {   
        if(!fishingScript.main.threw)
        {   
            bar.GetComponent<generalBar<string,GameObject,string,string>>().itemClicked(this.gameObject,type,item);
            // Any bait already set goes back into the inventory first, looked up by its id in the
            // inv table, so choosing bait 9 while bait 5 is held returns 5, sets 9 and then
            // removes 9.
            if(fishingScript.main.baitId != "")
            {
                fishInventory.main.addMe(new KeyValuePair<string,string>(fishingScript.main.baitId,(string)NodeIOClient.db["inv"][fishingScript.main.baitId]["n"]),true);
            }
            fishingScript.main.setBait(itemid);
            Debug.Log(fishInventory.main);
            Debug.Log(itemid);
            // Removing the id recounts and rebuilds the grid, which destroys this cell along with
            // the others.
            fishInventory.main.removeMe(itemid);
        }


    }

    public void selected()
    {
        // Selection swaps the background sprite and tweens the scale up to 1.1 over half a second;
        // unselected reverses both.
        GetComponent<Image>().sprite = Library.LoadAsset<Sprite>("itemselec");
        transform.DOScale(new Vector3(1.1f,1.1f,1.1f),0.5f);
    }
    public void unselected()
    {
        GetComponent<Image>().sprite = Library.LoadAsset<Sprite>("item");
        transform.DOScale(new Vector3(1f,1f,1f),0.5f);
    }
    public void OnPointerDown(PointerEventData p)
    {
        

    }
    /// <summary>
    /// Ends the drag and snaps the icon back to the centre of inner whatever happened during it.
    /// </summary>
    public void OnPointerUp(PointerEventData p)
    {   
        move = false;
        container.transform.SetParent(inner.transform);
        container.GetComponent<RectTransform>().localPosition = new Vector3(0f,0f,0f);
        if(itemloadedoutside)
        {
            foreach(Collider2D col in outsideItem.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = true;
            }
            foreach(Rigidbody2D rgd in outsideItem.GetComponentsInChildren<Rigidbody2D>())
            {
                rgd.velocity = new Vector2(0,0);
            }
            // The id is taken out of the bar that matches the item's generalType; other types stay
            // where they are.
            if(itminfo.generalType == "item" || itminfo.generalType == "room" )inventoryBar.main.removeMe(itemid);
            else if(itminfo.generalType == "clothes") clothesBar.main.removeMe(itemid);
            outsideItem.GetComponentInChildren<itemInfo>().id = itemid;
            outsideItem.GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;
            if(outsideItem.GetComponentInChildren<itemInfo>().shouldSort)ItemsSorter.instance.bringUp(outsideItem);
            Debug.Log(outsideItem.transform.parent);
            // The house only records the item when its itemInfo is not marked destroyed.
            if(!outsideItem.GetComponentInChildren<itemInfo>().destroyed)houseSetUp.main.addItem("current",itemid,outsideItem,false);
            itemCommands commands = outsideItem.GetComponent<itemCommands>(); if(commands != null)commands.itemOutOfInvDropped(itemid);
            itemloadedoutside = false;
        }
    }

    /// <summary>
    /// Unpacks 0xRRGGBB, ignoring any higher bits: 0x3366FF gives R 51, G 102, B 255, drawn fully
    /// opaque. Cells built with colors false keep their colour.
    /// </summary>
    public void initcolor(int color)
    {
        if(colorful)
        {
         byte R = (byte)((color >> 16) & 0xFF);
         byte G = (byte)((color >> 8) & 0xFF);
         byte B = (byte)(color & 0xFF);
         container.GetComponent<Image>().color = new Color32(R,G,B,255); 
        }
        
    }
    void Update()
    {
        if(move)
        {
            // The first frame above the limit, while the cell is still shown, swaps the cell for a
            // live world copy of the item.
            if(Camera.main.ScreenToWorldPoint(Input.mousePosition).y > limit && container.activeSelf)
            {
                container.SetActive(false);
                Debug.Log("wat the absolute fuck");

                
                GameObject toinst = Instantiate(Library.LoadAsset<GameObject>("items/"+item),houseSetUp.main.itemsParent.transform);
                MainFunctions.decideLight(toinst.GetComponent<itemInfo>());
                itemCommands commands = toinst.GetComponent<itemCommands>();
                if(commands != null)commands.itemOutOfInv(itemid);

                toinst.GetComponent<itemInfo>().id = itemid;
                Debug.Log(" i set id of this item to " + itemid);

                // data is assigned from the inv entry, while pdata is a fresh JSONObject filled by
                // MainFunctions.copyNode.
                toinst.GetComponent<itemInfo>().data = NodeIOClient.db["inv"][itemid.ToString()]["data"];
                toinst.GetComponent<itemInfo>().pdata = new JSONObject();
                MainFunctions.copyNode(toinst.GetComponent<itemInfo>().pdata,NodeIOClient.db["inv"][itemid.ToString()]["pdata"]);
                if(toinst.GetComponentInChildren<itemInfo>().shouldSort)
                {
                    ItemsSorter.instance.addItem(toinst);
                    ItemsSorter.instance.bringMax(toinst,0);
                }
                toinst.GetComponent<itemInfo>().InitItem();
                // Solid colliders stay off while the item is carried and are switched back on by
                // OnPointerUp; triggers keep working.
                foreach(Collider2D col in toinst.GetComponentsInChildren<Collider2D>())
                {
                    if(!col.isTrigger)col.enabled = false;
                }
                outsideItem = toinst;
                itemloadedoutside = true;
            }
            // Dragging back below the limit undoes the swap: the cell shows again and the world
            // copy is removed from the sorter and destroyed.
            if(Camera.main.ScreenToWorldPoint(Input.mousePosition).y < limit && !container.activeSelf)
            {
                container.SetActive(true);
                if(outsideItem.GetComponentInChildren<itemInfo>().shouldSort)ItemsSorter.instance.removeItem(outsideItem);
                Destroy(outsideItem);
                outsideItem = null;
                itemloadedoutside = false;

            }
            // Only the visible one of the two follows the pointer, keeping its own z; at exactly
            // the limit neither condition holds and nothing moves.
            if(Camera.main.ScreenToWorldPoint(Input.mousePosition).y > limit && !container.activeSelf) outsideItem.transform.position =   new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y,  outsideItem.transform.position.z);
            
            if(Camera.main.ScreenToWorldPoint(Input.mousePosition).y < limit && container.activeSelf) container.transform.position =   new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y,  container.transform.position.z);
            
        }
    }
}
