/*
 * A tap flashes each child sprite grey and eases it back to white. A tap is a release with no
 * movement since the press while mainBar.barnum is not 2. Only in the MainMenu scene does the tap
 * also ask the home player's PetHome to run the open action on this item. That action targets a
 * point destination units along the object's local x axis. OnOpen spawns the pickup diamond effect
 * at the object's x and y and keeps the effect prefab's own z.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class openPackage : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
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
        if(oldposition == gameObject.transform.position&&mainBar.barnum != 2){
            if(SceneManager.GetActiveScene().name == "MainMenu"){
                mainMenuMain.main.GetComponent<mainMenuMain>().player.GetComponent<PetHome>().action(gameObject, GetComponent<itemInfo>().id,gameObject.transform.TransformPoint(new Vector3(destination,0)).x,"open");
            }
            foreach(SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()){
                r.color = new Color(0.8f,0.8f,0.8f);
                r.DOColor(new Color(1,1,1), 0.5f).SetEase(Ease.OutElastic);
            }
        }
    }

    public void OnOpen(){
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
