/*
 * Button handlers that instantiate popup prefabs under the scene-root Canvas and call their Open
 * method. The sell, roulette and friends handlers do nothing while the popup class's static main
 * is non-null, which keeps each of them to a single instance. OpenCredits has no such check, so
 * every call adds another credits popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class openPopup : MonoBehaviour
{
    public string popupn = "";
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void defFunc(){

    }

    public void openSell(){
        if(sellItems.main == null){
            GameObject popup = Instantiate(Library.LoadAsset("popups/sellItems"),GameObject.Find("/Canvas").transform);
            popup.GetComponent<sellItems>().Open();
        }
    }


    public void OpenCredits(){
        GameObject popup = Instantiate(Library.LoadAsset("popups/credits"),GameObject.Find("/Canvas").transform);
        popup.GetComponent<ClosePopup>().Open();
    }

    public void openRoulette(){
        if(Roulette.main == null){
        GameObject popup = Instantiate(Library.LoadAsset("popups/roulette"),GameObject.Find("/Canvas").transform);
            popup.GetComponent<Roulette>().Open();
        }
    }

    public void openFriends(){
        if(FriendsPopup.main == null){
        GameObject popup = Instantiate(Library.LoadAsset("popups/friends"),GameObject.Find("/Canvas").transform);
            popup.GetComponent<FriendsPopup>().Open();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
