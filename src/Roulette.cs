/*
 * Runs a prize wheel panel. Start builds the wheel items from shop data and shows the spin count.
 * Each send method starts an endless rotation and sends the server a session message naming the
 * spin kind. spinRoulette then eases the wheel onto the result, highlights it and credits coin or
 * treat prizes locally. Open and Close fade and slide the panel, and Close destroys the object
 * after its animation.
 */
using UnityEngine;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.SocialPlatforms;

public class Roulette : MonoBehaviour
{

    public GameObject roulette;
    public wheelItems itms;

    public float speed = 200;

    [HideInInspector]
    public Tweener sequence;

    /// <summary>
    /// Start sets this to the most recent instance, so static callers reach the wheel that started
    /// last.
    /// </summary>
    public static Roulette main;
    public CurrencyFunctions SpinsTxt;
    /// <summary>
    /// Set true in infiniteSpin and cleared only in spinRoulette's completion callback; it blocks
    /// new spin requests and an unforced Close.
    /// </summary>
    public bool spinning;

    public static bool opened;
    void Start()
    {
        main = this;
        itms.setUp(ServerManager.ShopsData["others"]["wheel"]);

        SpinsTxt.Set(NodeIOClient.db["spins"], NodeIOClient.db["spins"] < 10);

    }

    public void infiniteSpin()
    {
        if(spinning == false)
        {
            itms.removeEffect();

            spinning = true;

            // Killing the previous tween keeps two tweens from rotating the same transform at
            // once.
            if(sequence != null)
            {
                sequence.Kill();
                sequence = null;
            }

            // Because the tween is speed-based, the duration argument is a rate: with speed 200 it
            // turns 600 degrees per second, and infinite incremental loops add 360 each cycle.
            sequence = roulette.transform.DORotate(new Vector3(0, 0, 360), speed * 3f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetSpeedBased().SetEase(Ease.Linear);

         
        }
    }

    public void sendSpinRequest()
    {
        Debug.Log(NodeIOClient.db["spins"]);
        if (!spinning && NodeIOClient.db["spins"] > 0)
        {
            // Only this path lowers a balance before the reply; the coin and treat paths only
            // check it.
            NodeIOClient.db["spins"] -= 1;

            Debug.Log(NodeIOClient.db["spins"]);

            infiniteSpin();
            SpinsTxt.Substract(1);

            // A 10-byte buffer carries the session header in byte 0, followed by the command name
            // set through SetString.
            Message CreateServerMessage = new Message(new byte[10]);

            CreateServerMessage.bytes[0] = Message.HEADER_SESSION;
            CreateServerMessage.SetString("spin");
            NodeIOClient.Socket.Send(CreateServerMessage.GetBuffer());
        }
    }

    public void sendSpinRequestG()
    {
        if (!spinning && NodeIOClient.db["coins"] >= 800)
        {
            infiniteSpin();
            Message CreateServerMessage = new Message(new byte[10]);

            CreateServerMessage.bytes[0] = Message.HEADER_SESSION;
            CreateServerMessage.SetString("sping");
            NodeIOClient.Socket.Send(CreateServerMessage.GetBuffer());
        }
    }

    public void sendSpinRequestC()
    {
        if (!spinning && NodeIOClient.db["treats"] >= 2)
        {
            infiniteSpin();
            Message CreateServerMessage = new Message(new byte[10]);

            CreateServerMessage.bytes[0] = Message.HEADER_SESSION;
            CreateServerMessage.SetString("spinc");
            NodeIOClient.Socket.Send(CreateServerMessage.GetBuffer());
        }
    }

    public void spinRoulette(int final)
    {
        if (sequence != null)
        {
            sequence.Kill();
            sequence = null;
        }

        itms.removeEffect();

        // Target is five full turns plus one 45-degree slot per index, with integer division, plus
        // jitter of -22 to 21. For final = 2 this is 1800 + 1080/8 = 1935, plus the jitter.
        roulette.transform.DORotate(new Vector3(0, 0, 1800 + (360 * (final + 1)) / 8 + Random.Range(-22, 22)), speed, RotateMode.FastBeyond360).SetEase(Ease.OutQuart).SetSpeedBased().OnComplete(() =>
        {

            spinning = false;

            // The highlight takes final + 1, while the wheel data below is read at final.
            itms.doEffectOn(final + 1);

            Debug.Log(ServerManager.ShopsData["others"]["wheel"][final]["n"].ToString());

            // Only entries named "coins" or "cash" change balances, and "cash" credits treats;
            // other entries are only highlighted.
            if (ServerManager.ShopsData["others"]["wheel"][final]["n"] == "coins")
            {
                NodeIOClient.db["coins"] = NodeIOClient.db["coins"].AsInt + (int)ServerManager.ShopsData["others"]["wheel"][final]["a"];
                MainMenuHandler.main.coins.updateAmount(MainMenuHandler.main.coins.currencyAmount + (int)ServerManager.ShopsData["others"]["wheel"][final]["a"]);
            }

            if (ServerManager.ShopsData["others"]["wheel"][final]["n"] == "cash")
            {
                NodeIOClient.db["treats"] = NodeIOClient.db["treats"].AsInt + (int)ServerManager.ShopsData["others"]["wheel"][final]["a"];
                MainMenuHandler.main.treats.updateAmount(MainMenuHandler.main.treats.currencyAmount + (int)ServerManager.ShopsData["others"]["wheel"][final]["a"]);
            }


        });
    }

    public void Open()
    {

        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().DOFade(1, .5f);
        GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 50, 0);
        GetComponent<RectTransform>().DOAnchorPosY(-5, .5f);
    }



    public void Accept()
    {
        // Forcing the close lets Accept dismiss the panel even mid-spin.
        Close(true);
        return;
    }

    public void Close(bool forced)
    {
        if (!spinning || forced)
        {

            GetComponent<CanvasGroup>().DOFade(0, .5f);

            GetComponent<RectTransform>().DOAnchorPosY(-40, .5f);
            // The half-second delay matches the fade and slide, so the object is removed once they
            // end.
            Invoke("destroyParent", .5f);
        }
    }

    public void Close()
    {
        if (!spinning)
        {

            GetComponent<CanvasGroup>().DOFade(0, .5f);

            GetComponent<RectTransform>().DOAnchorPosY(-40, .5f);
            Invoke("destroyParent", .5f);
        }
    }

    public void destroyParent()
    {
        Destroy(gameObject);
    }

    void Update()
    {

    }
}
