/*
 * Lets a loose clothing item be dropped onto a pet to wear it. A press while barnum is 3 marks the
 * item held. Trigger contact with a collider named hitbox records that collider's parent as
 * player. A release while a player is recorded swaps the cloth in through PetSetUp, unregisters
 * the item from the room and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class clothesScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler
{
    public GameObject player;
    public string roomToStore = "0";
    public string itemName;
    public string itemType;
    bool playerSet;
    bool isHeld;
    public GameObject hanger;
    // Use this for initialization
    void Start()
    {
    }

    public void OnPointerEnter(PointerEventData p)
    {
    }
    public void OnPointerDown(PointerEventData p)
    {
        // Holding only starts while barnum is 3, and the hanger is hidden for as long as the item
        // is held.
        if (mainBar.barnum == 3)
        {
            isHeld = true;
            if(hanger!=null){
                hanger.SetActive(false);
            }
        }
    }
    public void OnDestroy()
    {
        Debug.Log("log destroyed");
    }
    public void OnPointerUp(PointerEventData p)
    {
        if (isHeld == true)
        {
            if(hanger!=null){
                hanger.SetActive(true);
            }
            isHeld = false;
            if (playerSet)
            {
                Debug.Log("weardrop this item " + itemName);
                // Outfit entries are split on '_'. When the first part is "db", the piece now worn
                // has an inventory id in the second part, and that id, with its name from db inv,
                // goes back into clothesBar before the new piece replaces it. Example: "db_42"
                // returns id "42".
                if (player.GetComponent<PetSetUp>().outfit[this.itemType].Split('_')[0] == "db")
                {
                    clothesBar.main.addMe(new KeyValuePair<string, string>(player.GetComponent<PetSetUp>().outfit[this.itemType].Split('_')[1],
                    (string)NodeIOClient.db["inv"][player.GetComponent<PetSetUp>().outfit[this.itemType].Split('_')[1]]["n"])
                    , mainBar.barnum==3);
                }
                player.GetComponent<PetSetUp>().setOneCloth(this.itemType, this.GetComponent<itemInfo>().id,true);
                houseSetUp.main.remItem("current", this.gameObject.GetComponent<itemInfo>().id, false);
                // The destroyed flag on itemInfo is what ClothesCommands checks before registering
                // an item with the room.
                GetComponent<itemInfo>().destroyed = true;
                Destroy(this.gameObject);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "hitbox")
        {
            // The first hitbox entered is kept, and any other hitbox is ignored until that one is
            // left.
            if (!playerSet)
            {
                playerSet = true;
                player = other.transform.parent.gameObject;
            }
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "hitbox")
        {
            // Only leaving the recorded player's hitbox clears it; leaving any other hitbox
            // changes nothing.
            if (player == other.transform.parent.gameObject)
            {
                playerSet = false;
                player = null;
            }
        }
    }
    private void FixedUpdate()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
}
