/*
 * A tap on the object opens an EnterPopup under the Canvas. A tap is a release with no movement
 * since the press while mainBar.barnum is not 2. The popup gets the first icon sprite found on the
 * object or its descendants, along with the scenething and shop strings. The tap also walks the
 * home player to a point destination units along the object's local x axis and flashes the child
 * sprites. When the player is in a room, that target is also sent to the room. OnOpen spawns a
 * pickup effect at the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using SimpleJSON;

public class OpenShop : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, itemData<JSONNode>
{
    public float destination = 0;
    private Vector3 oldposition;
    private bool settedup = false;
    private JSONNode data;
    public string shop = "";
    

    // Start is called before the first frame update
    void Start(){
    }


    public void OnPointerDown (PointerEventData p){
        oldposition = gameObject.transform.position;
    }


    public void processData(JSONNode newData){
    }

    /// <summary>
    /// Checks this object, then each child's branch in turn; it returns null when none holds the
    /// icon.
    /// </summary>
    private Sprite findSprite(GameObject search){
        if(search.name == "color1" || search.name == "icon"){
            return search.GetComponent<SpriteRenderer>().sprite;
        }else{
            foreach(Transform t in search.transform){
                // The search is depth-first, so a match deep inside an earlier child's branch is
                // returned before a later sibling named icon or color1.
                if(t.name == "color1" || t.name == "icon"){
                    return t.GetComponent<SpriteRenderer>().sprite;
                }else{
                    Sprite found = findSprite(t.gameObject);
                    if(found != null) return found;
                }
            }
        }
        return null;
    }

    public string scenething = "";

    public void OnPointerUp(PointerEventData p){
        Debug.Log(settedup);
        if(oldposition == gameObject.transform.position&&mainBar.barnum != 2){
            GameObject k = Instantiate(Library.LoadAsset("popups/EnterPopup", typeof(GameObject)), GameObject.Find("/Canvas").transform) as GameObject;
            k.GetComponent<EnterPopup>().Open(findSprite(this.gameObject),scenething, shop);
            mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().goTo(gameObject.transform.TransformPoint(new Vector3(destination,0)).x);
            if(MainFunctions.isInRoom()){
                // The walk target x is sent as an int scaled by 100 and floored. For example,
                // 1.234 becomes 123 and -0.5 becomes -50.
                ShopHandler.main.cRoom.createMsg(10).SetString("pm").SetInt((int)Mathf.Floor(gameObject.transform.TransformPoint(new Vector3(destination,0)).x*100)).Send();
            }
            foreach(SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()){
                r.color = new Color(0.8f,0.8f,0.8f);
                r.DOColor(new Color(1,1,1), 0.5f).SetEase(Ease.OutElastic);
            }
        }
    }

    public void OnOpen(){
        GameObject k = Instantiate(Library.LoadAsset("effects/PickupDiamond", typeof(GameObject))) as GameObject;
        k.transform.position = new Vector3(this.transform.position.x,this.transform.position.y,k.transform.position.z);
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
