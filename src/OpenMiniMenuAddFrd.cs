/*
 * OpenMenu acts only while opened is false, and it sets opened to true. Over 0.7 seconds it slides
 * the first menu to local x 0, activates the second menu and slides it to x 0 while its
 * CanvasGroup fades from alpha 0 to 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class openMiniMenuAddFrd : MonoBehaviour
{
    public GameObject firstMenu;
    public GameObject secondMenu;
    public bool opened;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OpenMenu(){
        if(!opened){
            opened = true;
            firstMenu.transform.DOLocalMoveX(0,0.7f);
            secondMenu.SetActive(true);
            secondMenu.GetComponent<CanvasGroup>().alpha = 0f;
            secondMenu.GetComponent<CanvasGroup>().DOFade(1, 0.7f);
            secondMenu.transform.DOLocalMoveX(0,0.7f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
