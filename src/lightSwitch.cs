using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

using SimpleJSON;
/// <summary>
/// Light switch in the house. A press and release without movement sends the player pet to act on
/// it and flashes its sprites, unless bar 2 is active. OnSwitch flips the "on" flag in the item's
/// pdata and spawns a pickup effect at the switch.
/// </summary>
public class lightSwitch : MonoBehaviour, IPointerDownHandler,IPointerUpHandler{
	public float destination;
	private Vector3 oldposition;
	// Use this for initialization
	void Start () {
		
	}

	public void OnPointerDown (PointerEventData p)
	{
		oldposition=gameObject.transform.position;
	}
	public void OnPointerUp (PointerEventData p)
	{
		// Counts as a click only if the object has not moved since pointer down; Unity's Vector3
		// == allows tiny differences.
		if(oldposition==gameObject.transform.position)
        {
            if(mainBar.barnum!=2)
            {
                // destination is a local x offset; TransformPoint turns it into the world x the
                // pet walks to.
                mainMenuMain.main.player.GetComponent<PetHome>().action(gameObject,GetComponent<itemInfo>().id,gameObject.transform.TransformPoint(new Vector3(destination, 0)).x,"light");
				foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>()) {
					// Sprites dim to 0.8 grey and bounce back to white over 0.5 seconds.
					spriteRenderer.color = new Color (0.8f, 0.8f, 0.8f);
					spriteRenderer.DOColor (new Color (1f, 1f, 1f), 0.5f).SetEase(Ease.OutBounce);
				}
            }
            


        }
	}


	public void OnSwitch()
	{
		itemInfo itemNow = GetComponent<itemInfo>();
		Debug.Log("hello bruh0");
		Debug.Log(NodeIOClient.db["inv"][GetComponent<itemInfo>().id]["pdata"]);
		if (itemNow.pdata == null)
        {
            Debug.Log("did this");
			itemNow.pdata = new JSONObject();
        }
		// A missing "on" flag becomes true, so the first switch turns the light on. Afterwards the
		// flag is inverted each time.
		if(itemNow.pdata["on"]==null)
        {
			itemNow.pdata["on"] = true;

        }
        else
        {
			itemNow.pdata["on"] = !(bool)itemNow.pdata["on"];
        }

        Debug.Log(NodeIOClient.db["inv"][GetComponent<itemInfo>().id]["pdata"]);
        Debug.Log(itemNow.pdata);

        GameObject effect = Instantiate(Library.LoadAsset("effects/PickupDiamond", typeof(GameObject))) as GameObject;
        // The effect takes the switch's x and y but keeps its own prefab z.
        effect.transform.position = new Vector3(transform.position.x,transform.position.y,effect.transform.position.z);
    

    }
    void OnMouseDown()
    {

    }
    void OnMouseUp()
    {
    }


    // Update is called once per frame
    void Update () {
		
	}
}
