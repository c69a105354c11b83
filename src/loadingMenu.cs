using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class loadingMenu : MonoBehaviour
{
    public static loadingMenu main;
    public GameObject inner;
    // Start is called before the first frame update
    void Start()
    {
        // Fades the inner panel in from fully transparent over 0.7 s.
        main = this;
        inner.GetComponent<CanvasGroup>().alpha = 0;
        inner.GetComponent<CanvasGroup>().DOFade(1, 0.7f);
    }

    public void destroyParent()
    {
        // Removes the whole loading menu object, not only the inner panel.
        Destroy(gameObject);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
