/*
 * While mainBar.barnum is not 2, a pointer release plays the door animation on the first child
 * Animator. It also flashes every child sprite grey and eases it back to white over half a second
 * on an elastic curve. The position saved on pointer down is never compared here, so a drag that
 * ends on the object also opens the door.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class OpenDoor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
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
        Debug.Log("nigga");
            if(mainBar.barnum != 2){

                GetComponentInChildren<Animator>().Play("door");
            
                    foreach(SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()){
                r.color = new Color(0.8f,0.8f,0.8f);
                r.DOColor(new Color(1,1,1), 0.5f).SetEase(Ease.OutElastic);
            }
        }
    }

    public void OnOpen(){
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
