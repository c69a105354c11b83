using UnityEngine;

public class LeaveShopScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }
    public void LeaveRoom()
    {
        ShopHandler.main.askLeave();
        // Read before currentShop is reset below: the street leads to the main menu, any other
        // shop leads back to Shop.
        string nscene = ServerManager.currentShop == "street" ? "MainMenu" : "Shop";
        ServerManager.currentShop = "street";
        MainFunctions.spawnTrans(() => { Library.LoadScene(nscene); }, "transitionScene");
  
    }
}
