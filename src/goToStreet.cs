using UnityEngine;

public class goToStreet : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }
    /// <summary>
    /// currentShop must be set before the transition, because the Shop scene loads inside its
    /// callback.
    /// </summary>
    public void Open() {
        ServerManager.currentShop = "street";
        MainFunctions.spawnTrans(()=> {
            Library.LoadScene("Shop", true);
        }, "transitionScene");
    }
    // Update is called once per frame
    void Update() {

    }
}
