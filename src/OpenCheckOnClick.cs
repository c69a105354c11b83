/*
 * Treats a press and release as a tap only when the object has not moved in between and
 * mainBar.barnum is not 2. A tap asks the home player's PetHome to run the anim_anim action on
 * this item and flashes every child sprite grey before it eases back to white. OnSwitch toggles
 * the on flag in the item's pdata and then spawns a pickup effect at the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class OpenCheckOnClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float destination = 0;
    private Vector3 oldposition;
    

    // Start is called before the first frame update
    void Start(){
        
    }

    public void OnPointerDown (PointerEventData p){
        oldposition = gameObject.transform.position;
    }

    public void OnPointerUp(PointerEventData p){
        // Comparing the position with the one saved on pointer down makes a drag of the object
        // cancel the tap.
        if(oldposition == gameObject.transform.position&&mainBar.barnum != 2){
                // TransformPoint turns the local point (destination, 0) into world space. For
                // example, with destination 1, scale 2, no rotation and the object at x 3, the
                // target x is 5.
                mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().action(gameObject, GetComponent<itemInfo>().id,gameObject.transform.TransformPoint(new Vector3(destination,0)).x,"anim_anim");
            foreach(SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()){
                r.color = new Color(0.8f,0.8f,0.8f);
                r.DOColor(new Color(1,1,1), 0.5f).SetEase(Ease.OutElastic);
            }
        }
    }

    public void OnSwitch(){
        itemInfo ii = GetComponent<itemInfo>();
        Debug.Log("hello bruh0");
        Debug.Log(NodeIOClient.db["inv"][GetComponent<itemInfo>().id]["pdata"]);
        if(ii.pdata == null){
            Debug.Log("did this");
            ii.pdata = new SimpleJSON.JSONObject();
        }
        // The first switch turns a missing flag into true, and every later call flips it.
        if(ii.pdata["on"] == null){
            ii.pdata["on"] = true;
        }else{
            ii.pdata["on"] = !(bool)ii.pdata["on"];
        }
        Debug.Log(NodeIOClient.db["inv"][GetComponent<itemInfo>().id]["pdata"]);
        Debug.Log(ii.pdata);
        GameObject effect = Instantiate(Library.LoadAsset("effects/PickupDiamond", typeof(GameObject))) as GameObject;
       effect.transform.position = new Vector3(this.transform.position.x,this.transform.position.y,effect.transform.position.z);
    }

    
    void OnMouseDown(){

    }
    void OnMouseUp(){
    }
    
     

    // Update is called once per frame
    void Update()
    {
        
    }
}
