/*
 * A tab button that asks the tabsScript on its parent to open it, both on click and at Start when
 * isDefault. That script unselects the previous button, selects this one and opens tabname on
 * barScript. selected and unselected tween this button and its icon to scale 1.2 or 1 over 0.4
 * seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class tabButton : MonoBehaviour, IPointerClickHandler
{
    public GameObject icon;
    public string tabname;
    public bool isDefault;

    // Start is called before the first frame update
    void Start()
    {
        if (isDefault)
        {
            transform.parent.GetComponent<tabsScript>().open(this.gameObject);
        }
    }
    public void OnPointerClick(PointerEventData p)
    {
        transform.parent.GetComponent<tabsScript>().open(this.gameObject);
    }
    public void selected()
    {
        transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), .4f);
        icon.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), .4f);
    }
    public void unselected()
    {
        transform.DOScale(new Vector3(1f, 1f, 1f), .4f);
        icon.transform.DOScale(new Vector3(1f, 1f, 1f), .4f);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
