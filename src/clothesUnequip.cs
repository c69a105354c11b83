/*
 * Pulls a worn clothing piece off a pet by dragging it. A press while barnum is 3 spawns a loose
 * copy of the item's prefab at the mouse, hides the worn visuals, registers the copy with the room
 * and passes the press to the copy's clothesScript and dragAndDrop. The release shows the visuals
 * again, removes this type from the pet's outfit and passes the release to the copy, so the copy
 * can be dropped in the room or worn again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class clothesUnequip : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    bool unequiped;
    public List<GameObject> extrahide=new List<GameObject>();
    GameObject looseCopy;
    
    public GameObject tohide;
    // Use this for initialization
    void Start()
    {
    }
    public void OnPointerClick(PointerEventData p)
    {
    }
    public void OnPointerDown(PointerEventData p)
    {
        Debug.Log("hello");
        if (mainBar.barnum == 3)
        {
            string Name = GetComponent<itemInfo>().itemName;
            if (Name.IndexOf("Arm") == Name.Length - 3&&GetComponent<itemInfo>().type=="shirt")
            {
                Name = Name.Remove(Name.Length - 3,3);
            }
            else if (Name.IndexOf("Arm2") == Name.Length - 4 && GetComponent<itemInfo>().type == "shirt")
            {
                Name = Name.Remove(Name.Length - 4,4);
            }
            // The copy is created under the room's itemsParent from the prefab named by itemName.
            GameObject newitem = (GameObject)GameObject.Instantiate(Library.LoadAsset("items/" + GetComponent<itemInfo>().itemName, typeof(GameObject)), houseSetUp.main.itemsParent.transform);
            looseCopy = newitem;
            clothesScript cloth = newitem.GetComponent<clothesScript>();
            if (cloth != null)
            {
                cloth.OnPointerDown(null);
            }
            tohide.SetActive(false);
            foreach (GameObject obj in extrahide)
            {
                obj.SetActive(false);
            }
            // The copy takes over this piece's id and data before InitItem runs, so it is
            // initialised as the same inventory item.
            newitem.GetComponent<itemInfo>().id = GetComponent<itemInfo>().id;
            newitem.GetComponent<itemInfo>().data = GetComponent<itemInfo>().data;
            newitem.GetComponent<itemInfo>().InitItem();
            // The mouse's screen point is converted to world x and y, and the prefab's own z is
            // kept.
            newitem.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
            Camera.main.ScreenToWorldPoint(Input.mousePosition).y, newitem.transform.position.z);
            newitem.GetComponent<dragAndDrop>().OnPointerDown(null);
            MainFunctions.decideLight(newitem.GetComponent<itemInfo>());
            // The copy is registered under this piece's id, so the room tracks it as the same
            // item.
            houseSetUp.main.addItem("current", GetComponent<itemInfo>().id, looseCopy, false);
            unequiped = true;
        }
    }
    public void OnPointerUp(PointerEventData p)
    {

        // Only runs after a press has spawned looseCopy.
        if (unequiped)
        {
        Debug.Log("hi");

        tohide.SetActive(true);
        foreach (GameObject obj in extrahide)
        {
            obj.SetActive(true);
        }
        // Release order: restore the visuals, clear the outfit slot for this type, end the copy's
        // drag and hold, then set its room.
        GetComponent<itemInfo>().player.GetComponent<PetSetUp>().remOneCloth(GetComponent<itemInfo>().type,true);
            looseCopy.GetComponent<dragAndDrop>().OnPointerUp(null);
            clothesScript cloth = looseCopy.GetComponent<clothesScript>();
            if (cloth != null)
            {
                cloth.OnPointerUp(null);
            }
            // The copy's room is set to the room shown at release time.
            looseCopy.GetComponentInChildren<itemInfo>().room = houseSetUp.main.currentRoom;

        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
