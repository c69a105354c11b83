/*
 * A tab button that talks to the generalTabScript on its parent. Clicking asks the parent to open
 * it, and a default tab registers itself in Start, which also opens it. The parent then calls
 * selected or unselected, which tween scale, icon scale and opacity over 0.4 seconds and swap the
 * button sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class generalTabButton : MonoBehaviour, IPointerClickHandler
{
        public GameObject icon;
        public string tabname;
        public bool isDefault;
	// Use this for initialization
	void Start ()
	{
                if(isDefault){
                        transform.parent.GetComponent<generalTabScript>().setDefault(gameObject);
                }
	}
        public void OnPointerClick(PointerEventData p){
            transform.parent.GetComponent<generalTabScript>().open(gameObject);
        }
        public void selected()
        {
                transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f);
                icon.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f),0.4f);
                GetComponent<CanvasGroup>().DOFade(1, 0.4f);
                GetComponent<Image>().sprite = Library.LoadAsset<Sprite>("btn");
        }
        public void unselected()
        {
                // Unselected tabs shrink to 0.9 and fade to 0.4 opacity rather than hiding.
                transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.4f);
                icon.transform.DOScale(new Vector3(1f, 1f, 1f),0.4f);
                GetComponent<CanvasGroup>().DOFade(0.4f, 0.4f);
                GetComponent<Image>().sprite = Library.LoadAsset<Sprite>("btndisabled");
        }
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
