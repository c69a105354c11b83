/*
 * Runs a room picker. setUpRoom shows an enabled button for each room found in
 * houseSetUp.main.RoomsData and one disabled button for the first room not found, then hides the
 * rest. Open rebuilds the buttons and, after a zero-second wait, marks the current room as
 * selected. Clicks from roomButton highlight a room. Enter saves the inventory when the MainMenu
 * scene is active, then loads selectedRoom behind a transition. selectedRoom and selectedRoomMc
 * carry the current choice between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class roomsScript : MonoBehaviour
{

    public GameObject selectedRoomMc;
    public Sprite selectedSprite;
    public Sprite highlightedSprite;
    public Sprite unselectedSprite;
    public Sprite disabledSprite;

    public string selectedRoom="0";

    public GameObject RoomsMc;

    void Start()
    {
        
    }

    /// <summary>
    /// Child order decides which missing room becomes the single locked button; for children A, B,
    /// C with only A in RoomsData, A is enabled, B is shown disabled and C is hidden.
    /// </summary>
    public void setUpRoom(){
        bool firstDone = false;
        foreach(Transform t in RoomsMc.transform){
            if(!(houseSetUp.main.RoomsData.ContainsKey(t.name))){
                if(!firstDone){
                    t.gameObject.SetActive(true);
                    firstDone = true;
                    Image img = t.GetComponent<Image>();
                    if(img != null){
                        img.sprite = disabledSprite;
                    }
                    roomButton rmbtn = t.GetComponent<roomButton>();
                    if(rmbtn != null){
                        rmbtn.isEnabled = false;
                    }
                }else{
                    t.gameObject.SetActive(false);
                }
            }else{
                t.gameObject.SetActive(true);
                Image img = t.GetComponent<Image>();
                if(img != null){
                    img.sprite = unselectedSprite;
                }
                roomButton rmbtn = t.GetComponent<roomButton>();
                if(rmbtn != null){
                    rmbtn.isEnabled = true;
                }
            }
        }
    }

    public void Open(){
        setUpRoom();
        GameObject currentButton = null;
        // This searches this object's own children, not RoomsMc; if nothing matches, currentButton stays
        // null and selectRoom changes no sprite.
        foreach(Transform t in gameObject.transform){
            roomButton rmbtn = t.GetComponent<roomButton>();
            if(rmbtn != null){
                if(rmbtn.roomId == houseSetUp.main.currentRoom){
                    currentButton = t.gameObject;
                    break;
                }
            }
        }
        StartCoroutine(selectCurrentRoomNextFrame(currentButton));
    }


    /// <summary>
    /// Reads currentRoom again after the wait and selects it with mode 2.
    /// </summary>
    public IEnumerator selectCurrentRoomNextFrame(GameObject currentButton){
        yield return new WaitForSeconds(0f);

        selectRoom(houseSetUp.main.currentRoom, currentButton, 2);
    }

    public void Enter(){
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu"){
            MainMenuHandler.main.saveInventory();
        }
        // The callback reads selectedRoom only when spawnTrans runs it, so that is the value
        // loadRoom receives.
        MainFunctions.spawnTrans(() => {
            houseSetUp.main.loadRoom(selectedRoom);
        },"transitionScene");
    }

    /// <summary>
    /// mode 1 means highlighted, 2 means selected; any other value keeps the old sprite.
    /// </summary>
    public void selectRoom(string id, GameObject obj, int mode=1){
        selectedRoom = id;
        // The previous button is reset before the new one is marked; if both are the same object,
        // it ends up with the new sprite.
        if(selectedRoomMc != null){
            selectedRoomMc.GetComponent<Image>().sprite = unselectedSprite;
        }
        if(obj != null){
            if(mode==1){
                obj.GetComponent<Image>().sprite = highlightedSprite;
            }else if(mode==2){
                obj.GetComponent<Image>().sprite = selectedSprite;
            }
        }

        // Stored even when null, so the next call has no previous button to reset.
        selectedRoomMc = obj;
    }

    void Update()
    {
        
    }
}
