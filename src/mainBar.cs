/*
 * Switches the bottom bars and records the active bar number in the static barnum, which
 * lightSwitch and lightPDATA read. Awake publishes the assigned inventory and clothes bars as
 * their static main instances before any Start method runs.
 */
using UnityEngine;
using DG.Tweening;
public class mainBar : MonoBehaviour
{
    public static int barnum = 1;
    public GameObject oldbar;
    public inventoryBar InventoryBar;
    public clothesBar ClothesBar;
    void Awake()
    {
        inventoryBar.main = InventoryBar;
        clothesBar.main=ClothesBar;
    }
    // Use this for initialization
    void Start()
    {
        
    }





    public void setBar(GameObject bar)
    {
        // The old bar is hidden at once. The new bar starts at local y -80 and slides up to 17
        // over 0.3 seconds.
        oldbar.SetActive(false);
        oldbar.GetComponent<RectTransform>().DOLocalMoveY(-80, 0.3f,false);
        oldbar=bar;
        oldbar.GetComponent<RectTransform>().localPosition=new Vector3(oldbar.GetComponent<RectTransform>().localPosition.x,-80,oldbar.GetComponent<RectTransform>().localPosition.z);
        oldbar.GetComponent<RectTransform>().DOLocalMoveY(17, 0.3f,false);
        oldbar.SetActive(true);
    }

    public void setBarNum(int num)
    {
        barnum = num;
        // Bar 2 puts the tile wallpaper at z 0 and the other bars put it at -1, then ItemsSorter
        // re-assigns its values.
        if(barnum==2)
        {
            houseSetUp.main.setTileWallpaperZ(0);
        }
        else
        {
            houseSetUp.main.setTileWallpaperZ(-1);
        }
        ItemsSorter.instance.assignValues(false);

    }

    void Update()
    {

    }
}
