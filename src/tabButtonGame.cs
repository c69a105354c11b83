using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This button calls the parent tabsScriptGame, which selects it.
/// </summary>
public class tabButtonGame : MonoBehaviour, IPointerClickHandler
{
    public GameObject icon;
    public string tabname;
    public bool isDefault;

    // Start is called before the first frame update
    void Start()
    {
        if (isDefault)
        {
            transform.parent.GetComponent<tabsScriptGame>().open(this.gameObject);
        }
    }
    public void OnPointerClick(PointerEventData p)
    {
        transform.parent.GetComponent<tabsScriptGame>().open(this.gameObject);
    }
    /// <summary>
    /// Grows to 1.2 over 0.4 s; unselected returns to 1.
    /// </summary>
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
