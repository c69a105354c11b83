/*
 * On a pointer click, instantiates the search popup prefab under the scene-root Canvas and opens
 * it. Nothing checks for an existing instance, so every click adds another popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class openAddFriend : MonoBehaviour, IPointerClickHandler
{
    void Start()
    {
        
    }

    public void OnPointerClick(PointerEventData ev){
        Debug.Log(SearchPopup.root);
        GameObject k = Instantiate(Library.LoadAsset("popups/SearchPopup"),GameObject.Find("/Canvas").transform);
        SearchPopup sp = k.GetComponent<SearchPopup>();
        sp.Open();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
