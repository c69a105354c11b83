using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// One slot in an inventory bar; dragging it above the limit line places a real item in the house,
/// and dragging back removes it.
/// </summary>
public class generalItem : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
        private string item;
        private string type;
        private bool move;
        private string itemid = "-1";
        public GameObject container;
        public GameObject bar;
        public GameObject inner;
        public Text amounttxt;
        private itemInfo itminfo;
        public bool colorful;
        public float limit;
        private GameObject outsideItem;
        private bool itemloadedoutside;


        // Use this for initialization
        void Start()
        {

        }

        public void initItem(string typ, string itm, bool colors = true, int amount = 1)
        {
                colorful = colors; //if colorfull
                type = typ;
                item = itm; //sets item name

                // The asset's generalType decides which bar the item id is taken from.
                itminfo = Library.LoadAsset<GameObject>("items/" + itm).GetComponent<itemInfo>();
                if (amount != 1)
                {
                        amounttxt.text = "x" + amount;
                }

                if (itminfo.generalType == "item" || itminfo.generalType == "room")
                {
                        // Takes the id of the first item of this name from the bar; other types
                        // keep "-1".
                        itemid = inventoryBar.main.removeFirst(item,false);
                }
                else if (itminfo.generalType == "clothes")
                {
                        itemid = clothesBar.main.removeFirst(item,false);
                }

                container.GetComponent<Image>().sprite = findSprite(Library.LoadAsset<GameObject>("items/" + item)); //find the item and icon 

        }
        /// <summary>
        /// Finds the sprite on a node named color1 or icon, searching the hierarchy.
        /// </summary>
        Sprite findSprite(GameObject search)
        {
                if (search.name == "color1" || search.name == "icon")
                {
                        return search.GetComponent<SpriteRenderer>().sprite;
                }
                else
                {
                        // Each child is searched in turn until one holds the icon.
                        foreach (Transform child in search.transform)
                        {
                                if (child.name == "color1" || child.name == "icon")
                                {
                                        return child.GetComponent<SpriteRenderer>().sprite;
                                }
                                else
                                {
                                        Sprite found = findSprite(child.gameObject);
                                        if (found != null)
                                        {
                                                return found;
                                        }
                                }
                        }
                }
                return null;
        }

        public void OnPointerClick(PointerEventData p) //if you left click on it
        {
                bar.GetComponent<generalBar<string,GameObject,string,string>>().itemClicked(gameObject,type,item); //tell the bar its time to update the item
        }

        public void selected()
        {
                GetComponent<Image>().sprite = Library.LoadAsset<Sprite>("itemselec");
                transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f),0.5f);
        }
        public void unselected()
        {
                GetComponent<Image>().sprite = Library.LoadAsset<Sprite>("item");
                transform.DOScale(new Vector3(1, 1, 1), 0.5f);
        }
        public void OnPointerDown(PointerEventData p)
        {
                // The limit is the world y of /Canvas/limit, read on each press.
                limit = GameObject.Find("/Canvas/limit").transform.position.y;
                move = true;
                // The container is moved seven levels up, out of this slot, so it survives the
                // slot being removed.
                container.transform.SetParent(inner.transform.parent.parent.parent.parent.parent.parent.parent); //you dont want the container to be child, since this object disappears when you empty the bar
        }
        public void OnPointerUp(PointerEventData p)
        {
                move = false;
                // On release the container goes back into the slot at its origin.
                container.transform.SetParent(inner.transform);
                container.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                container.SetActive(true); //makes it active again, since if you've dragged it out, it should be disabled
                // Tells the placed item it was dropped only if it is still outside; dragging back
                // in clears this flag.
                if (itemloadedoutside) //if the item had been dragged out
                {
                        itemCommands i = outsideItem.GetComponent<itemCommands>();
                        if (i != null)
                        {
                                i.itemOutOfInvDropped(itemid); //if the itemcomponent is present, we tell it that the item is dropped
                        }
                }
        }
        public void initcolor(int color)
        {
                if (colorful)
                {
                        // Same 0xRRGGBB split as the fur colours; non-colourful items keep the
                        // image's colour.
                        byte r = (byte)((color >> 16) & 0xFF);
                        byte g = (byte)((color >> 8) & 0xFF);
                        byte bl = (byte)((color) & 0xFF);
                        container.GetComponent<Image>().color = new Color32(r, g, bl, 255);
                }
        }

        // Update is called once per frame
        void Update()
        {
                // Four checks each frame: leaving the panel spawns the item, returning destroys
                // it, and otherwise the item or the container follows the cursor.
                if (move) //is it being dragged
                {
                        // The hidden container marks that the item is outside, so the item is
                        // spawned only once per crossing.
                        if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y > limit && container.activeSelf) //if its released outside the panel, and the container is visible
                        {
                                container.SetActive(false);
                                Debug.Log("wat the absolute fuck");
                                GameObject p = Instantiate(Library.LoadAsset("items/" + item, typeof (GameObject)),houseSetUp.main.itemsParent.transform) as GameObject; //instantiates the gameobject
                                itemCommands i = p.GetComponent<itemCommands>();
                                if (i != null) //if the item has itemcomponent
                                {
                                        i.itemOutOfInv(itemid); //if the itemcomponent is present, we tell it that the item is being dragged outside
                                }
                                outsideItem = p; //sets the object we've dragged outside
                                itemloadedoutside = true;
                        }
                        if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < limit && !container.activeSelf) //if the item was still dragged, but the container has been disabled, and the cursor moves back into the panel
                        {
                                container.SetActive(true);
                                // Sortable items are removed from the sorter before being
                                // destroyed.
                                if (outsideItem.GetComponentInChildren<itemInfo>().shouldSort) //if it can be sorted in the sorting.. thing
                                {
                                        ItemsSorter.instance.removeItem(outsideItem); //removes the item from the sorting layer observer
                                }
                                Object.Destroy(outsideItem); //destroys the item
                                outsideItem = null;
                                itemloadedoutside = false;
                        }
                        if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y > limit && !container.activeSelf) //if its dragged outside, and its is following your mouse
                        {
                                outsideItem.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y,outsideItem.transform.position.z); //just lets the item follow your cursor
                        }
                        if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < limit && container.activeSelf) //if you drag it inside again
                        {
                                container.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, container.transform.position.z); //just lets the item follow your cursor
                        }
                }
        }
}
