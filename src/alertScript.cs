/*
 * Popup that shows an item's prefab as a still icon beside a text, fading and scaling in when Open
 * runs. Ok hands the popup to the callback, and Close destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class alertScript : MonoBehaviour {
	public GameObject inner;
	public Transform iconparent;
	public Text titletxt, description;
	public string item, alertTxt;
	public System.Action<alertScript> callback;
	void Awake(){
		// Starts hidden and shrunk so Open's tweens animate from alpha 0 and scale 0.7 up to full.
		inner.GetComponent<CanvasGroup>().alpha = 0;
		inner.transform.localScale = new Vector3(.7f,.7f,.7f);
	}
	void Start(){
    }

    public void Open(){
    	this.gameObject.SetActive(true);

    	GameObject itemObj = Instantiate(Library.LoadAsset<GameObject>("items/"+item), iconparent);
    	itemObj.transform.localPosition = new Vector3();
    	Rigidbody2D body = itemObj.GetComponent<Rigidbody2D>();
    	SpriteRenderer image = itemObj.GetComponentInChildren<SpriteRenderer>();

    	if(image != null){
    		// Scales so the larger side of the sprite bounds becomes 2 units: bounds of 4 by 1
    		// multiply the scale by 0.5.
    		if(image.bounds.size.x > image.bounds.size.y){
    			itemObj.transform.localScale = itemObj.transform.localScale * (2f/image.bounds.size.x);
    		}else{
    			itemObj.transform.localScale = itemObj.transform.localScale * (2f/image.bounds.size.y);
    		}
    	}
    	if(body != null){
        	// A kinematic body and disabled colliders keep the icon from falling or colliding.
        	body.isKinematic = true;
    	}

        foreach(Collider2D col in itemObj.GetComponentsInChildren<Collider2D>()){
            col.enabled = false;
        }

        description.text = alertTxt;

    	inner.GetComponent<CanvasGroup>().DOFade(1, .7f).ForceInit();
    	inner.transform.DOScale(1, .7f).SetEase(Ease.InOutBack).ForceInit();
    }

    public void Ok(){
    	if(callback != null){
    		callback.Invoke(this);
    	}
    }

    public void Close(){
    	Destroy(this.gameObject);
    }

	void Update(){
	}
}
