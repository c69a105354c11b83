/*
 * Runs the fishing minigame through the shared threw and caught flags. setBait puts a chosen
 * inventory item on the throw point and stores its id. A click then calls shootRod, which sends
 * "tr" with that id. The server's catch reply reaches caughtFish, which starts the reeling phase.
 * In that phase FixedUpdate drifts Item right by fishSpeed each step, and each click pulls it left
 * by pullSpeed. Reaching x = -4.5 wins through GotFish ("gf"), while an empty progress bar loses
 * and sends "lf".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class fishingScript : MonoBehaviour
{
    public GameObject playerbody;
    /// <summary>
    /// An empty string means no bait, and shootRod refuses to cast without one. It is cleared again
    /// after a catch or a loss.
    /// </summary>
    public string baitId = "";

    public RodLineScript rodLine;
    public GameObject ThrowPoint;
    public GameObject Boat;
    public GameObject Item;
    public Image ProgressBar;
    public float fishSpeed = 0.01f;
    public float pullSpeed = 0.3f;
    public GameObject BarProgress;
    public GameObject ReelHand;
    public static fishingScript main;
    public bool threw=false;
    public bool caught=false;
    public JSONNode fishTxt;
    /// <summary>
    /// Starting at -100 delays the scene's first splash by 200 fixed steps after a throw. After
    /// that, a splash comes every 100 steps.
    /// </summary>
    private int splashTime=-100;
    public GameObject barThing;
    void Awake()
    {
        main=this;
    }
    void Start()
    {
        playerbody.GetComponent<Animator>().Play("fishingAnim");
    }
    void FixedUpdate()
    {
        if (threw)
        {
            splashTime++;
            if (splashTime==100)
            {
                var splash=Instantiate(Library.LoadAsset("effects/watereffect"));
                splash.transform.position=new Vector3(ThrowPoint.transform.position.x, ThrowPoint.transform.position.y-0.3f,splash.transform.position.z);
                splashTime=0;
            }
        }
        if (caught)
        {
            Item.transform.position=new Vector3(Item.transform.position.x+fishSpeed,Item.transform.position.y);
            ReelHand.transform.Rotate(new Vector3(0,0,fishSpeed*300));
            // The fill is 1 - (x + 4.5) / 5, clamped to 0..1. So x = -4.5 gives 1, x = -2 gives
            // 0.5, and any x at or past 0.5 gives 0, which is the losing case below.
            ProgressBar.fillAmount=Mathf.Min(1,Mathf.Max(0,1-((Item.transform.position.x+4.5f)/5f)));
            if (ProgressBar.fillAmount==0)
            {
                Item.transform.DOMoveX(-1,5);
                var splash=Instantiate(Library.LoadAsset("effects/splashcatch"));
                splash.transform.position=new Vector3(ThrowPoint.transform.position.x, ThrowPoint.transform.position.y,splash.transform.position.z);
                BarProgress.GetComponent<CanvasGroup>().DOFade(0, .3f).OnComplete(()=>{BarProgress.SetActive(false);});
                caught=false;
                threw=false;
                playerbody.GetComponent<Animator>().CrossFade("fishingMad",.2f);
                Boat.GetComponent<Animator>().CrossFade("boatanimation",.2f);
                ThrowPoint.GetComponent<Animator>().CrossFade("IdleAnim",.2f);
                // Fixed 28-byte service message holding the strings "fishing" and "lf".
                Message msg=new Message(new byte[28]);
                msg.bytes[0]=Message.HEADER_SERVICE;
                msg.SetString("fishing").SetString("lf");
                NodeIOClient.Socket.Send(msg.GetBuffer());
                // Removes whatever hangs on the throw point, such as the bait.
                foreach (Transform item in ThrowPoint.transform)
                {
                    Destroy(item.gameObject);
                }
                barThing.GetComponent<RectTransform>().DOLocalMoveY(17,2);
                baitId="";
            }
        }
    }
    /// <summary>
    /// Starts the reeling phase. The parsed fish JSON is kept in fishTxt so GotFish can spawn the
    /// caught item later, and baitId is cleared because the bait is used up.
    /// </summary>
    public void caughtFish(string fishJson)
    {
        baitId="";
        BarProgress.SetActive(true);
        fishTxt=SimpleJSON.JSON.Parse(fishJson);
        BarProgress.GetComponent<CanvasGroup>().DOFade(1, .5f);
        BarProgress.GetComponent<CanvasGroup>().alpha=0;
        caught=true;
        Boat.GetComponent<Animator>().CrossFade("boatpull",.2f);
        playerbody.GetComponent<Animator>().CrossFade("fishingUnPull",.2f);
        // Eases rodLine.pull from its current value, set to 1 in shootRod, down to 0.
        DOTween.To(x => rodLine.pull=x, rodLine.pull, 0, .2f);
        var splash=Instantiate(Library.LoadAsset("effects/splashcatch"));
        splash.transform.position=new Vector3(ThrowPoint.transform.position.x, ThrowPoint.transform.position.y,splash.transform.position.z);
    }
    /// <summary>
    /// Ends a reel successfully by sending "gf" and clearing the throw point. It then spawns the
    /// caught item from fishTxt with its optional uniform scale "s", data and a copy of pdata. The
    /// item is made kinematic so physics does not pull it away from the throw point.
    /// </summary>
    public void GotFish()
    {
        BarProgress.GetComponent<CanvasGroup>().DOFade(0, .3f).OnComplete(()=>{BarProgress.SetActive(false);});
        caught=false;
        threw=false;
        playerbody.GetComponent<Animator>().CrossFade("fishingAnim",.2f);
        Boat.GetComponent<Animator>().CrossFade("boatanimation",.2f);
        ThrowPoint.GetComponent<Animator>().CrossFade("IdleAnim",.2f);
        Message msg=new Message(new byte[28]);
        msg.bytes[0]=Message.HEADER_SERVICE;
        msg.SetString("fishing").SetString("gf");
        NodeIOClient.Socket.Send(msg.GetBuffer());
        
        foreach (Transform item in ThrowPoint.transform) 
        {
            Destroy(item.gameObject);
        }
        GameObject itemObj= Instantiate(Library.LoadAsset<GameObject>("items/"+(string)fishTxt["n"]), ThrowPoint.transform);
        itemObj.transform.localPosition=new Vector3();
        if (fishTxt["s"]!=null)
        {
            itemObj.transform.localScale=new Vector3((float)fishTxt["s"],(float)fishTxt["s"],(float)fishTxt["s"]);
        }
        itemObj.GetComponent<itemInfo>().data=fishTxt["data"];
        itemObj.GetComponent<itemInfo>().pdata=new JSONObject();
        MainFunctions.copyNode(itemObj.GetComponent<itemInfo>().pdata,fishTxt["pdata"]);
        barThing.GetComponent<RectTransform>().DOLocalMoveY(17,.6f);
        baitId="";
        var rd=itemObj.GetComponent<Rigidbody2D>();
        if (rd!=null)
        {
            rd.bodyType=RigidbodyType2D.Kinematic;
        }
        itemObj.GetComponent<itemInfo>().InitItem();
    }
    public void Unpull()
    {
        playerbody.GetComponent<Animator>().CrossFade("fishingUnPull",.2f);
    }
    /// <summary>
    /// With no throw it casts, while thrown but not caught does nothing. When reeling, it wins if
    /// the pull would pass -4.5. For example, x = -4.3 with pullSpeed 0.3 gives -4.6, so GotFish
    /// runs. Otherwise Item tweens left, e.g. from -2 to -2.3.
    /// </summary>
    public void Clicked()
    {
        if (!threw)
        {
            shootRod();
            return;
        }
        if (caught)
        {
            if ((Item.transform.position.x-pullSpeed)<-4.5f)
            {
                Item.transform.DOMoveX(-1,.2f);
                GotFish();
                return;
            }
            playerbody.GetComponent<Animator>().CrossFade("fishingPull",.2f);
            // Restarting the timer keeps the pull animation playing until half a second after the
            // last click.
            CancelInvoke("Unpull");
            Invoke("Unpull",.5f);
            Item.transform.DOMoveX(Mathf.Max(Item.transform.position.x-pullSpeed,-4.5f),.2f);
            Debug.Log(ReelHand.transform.rotation.z);
            // Turns the reel back by pullSpeed*300 degrees, against the fishSpeed*300 per step
            // added in FixedUpdate.
            ReelHand.transform.DORotate(new Vector3(ReelHand.transform.eulerAngles.x,ReelHand.transform.eulerAngles.y,ReelHand.transform.eulerAngles.z-pullSpeed*300),.2f);
        }
    }
    public void shootRod()
    {
        // Casting needs a bait and no cast already in progress.
        if (baitId!=""&&!threw)
        {
            barThing.GetComponent<RectTransform>().DOLocalMoveY(-180,.6f);
            threw=true;
            caught=false;
            ThrowPoint.GetComponent<Animator>().CrossFade("ThrowAnim",.1f);
            playerbody.GetComponent<Animator>().CrossFade("FishingThrow",.1f);
            Boat.GetComponent<Animator>().CrossFade("boatanimation",.2f);
            rodLine.pull=1;
            // The buffer is 18 bytes plus the bait id's length.
            Message msg=new Message(new byte[10+baitId.Length+8]);
            msg.bytes[0]=Message.HEADER_SERVICE;
            msg.SetString("fishing").SetString("tr").SetString(baitId);
            NodeIOClient.Socket.Send(msg.GetBuffer());
        }
    }
    /// <summary>
    /// Replaces whatever is on the throw point with the inventory item id. Its name, optional
    /// scale, z rotation "rot", data and pdata come from NodeIOClient.db. Storing the id last in
    /// baitId lets shootRod cast with it.
    /// </summary>
    public void setBait(string id)
    {
        foreach (Transform item in ThrowPoint.transform)
        {
            Destroy(item.gameObject);
        }
        playerbody.GetComponent<Animator>().CrossFade("fishingAnim",.2f);
        GameObject itemObj= Instantiate(Library.LoadAsset<GameObject>("items/"+(string)NodeIOClient.db["inv"][id]["n"]), ThrowPoint.transform);
        itemObj.transform.localPosition=new Vector3();
        if (NodeIOClient.db["inv"][id]["s"]!=null)
        {
            itemObj.transform.localScale=new Vector3((float)NodeIOClient.db["inv"][id]["s"],(float)NodeIOClient.db["inv"][id]["s"],(float)NodeIOClient.db["inv"][id]["s"]);
        }
        // Keeps the prefab's x and y rotation and takes only z from the item's "rot".
        itemObj.transform.rotation=Quaternion.Euler(itemObj.transform.rotation.eulerAngles.x,itemObj.transform.rotation.eulerAngles.y,(float)NodeIOClient.db["inv"][id]["rot"]);
        itemObj.GetComponent<itemInfo>().id=id;

        itemObj.GetComponent<itemInfo>().data=NodeIOClient.db["inv"][id]["data"];
        itemObj.GetComponent<itemInfo>().pdata=new JSONObject();
        MainFunctions.copyNode(itemObj.GetComponent<itemInfo>().pdata,NodeIOClient.db["inv"][id]["pdata"]);
        var rd=itemObj.GetComponent<Rigidbody2D>();
        if (rd!=null)
        {
            rd.bodyType=RigidbodyType2D.Kinematic;
        }
        itemObj.GetComponent<itemInfo>().InitItem();
        baitId=id;
    }
    void Update()
    {
    }
}
