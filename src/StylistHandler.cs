/*
 * Drives a stylist screen. The user picks items for face slots in newOutfit, sees the cost of the
 * changes counted up in coinstxt, and saves them to the server. Start fills the currency displays
 * and dresses Player from NodeIOClient.clothes; setJoinOutfit then copies the worn items into
 * newOutfit, and updatePrice(getPrice()) shows the cost. changeOutfit edits one slot and reprices,
 * and ResetPet puts back what is worn. savePet, when coins cover currenctPrice, writes the changed
 * slots into NodeIOClient.clothes and db, sends a "styl" message and resyncs. handleMessage
 * applies alert, xp, coin and treat updates sent by the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class StylistHandler : MonoBehaviour, msgHandler<Message>
{
    public LevelFunctions level;
    public CurrencyFunctions coins;
    public CurrencyFunctions treats;
    public PlayerCustom playercustom;
    public GameObject Player;
    /// <summary>
    /// Holds the target of the last updatePrice call, not the value the tween is showing; savePet
    /// compares this against coins.
    /// </summary>
    private int currenctPrice = 0;
    public Text coinstxt;
    /// <summary>
    /// The seven keys are fixed: changeOutfit ignores any other type, and every loop below walks
    /// these keys. Each value is an item name or "none".
    /// </summary>
    public Dictionary<string, string> newOutfit = new Dictionary<string, string>()
    {
        {"head","none" },
        {"ear","none" },
        {"eye","none" },
        {"nose","none" },
        {"mouth","none" },
        {"eyebrow","none" },
        {"facial","none" }
    };
    // Start is called before the first frame update
    void Start()
    {
        setupCurrencies();
        GameObject.Find("ServerManager").GetComponent<ServerManager>().thing = this.gameObject;
        Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.clothes);
        // The colour is copied into playercustom before setJoinOutfit, and savePet later sends
        // this colour.
        playercustom.colorSet = Player.GetComponent<PetSetUp>().color;
        playercustom.bar.GetComponent<barScript>().updateColors(Player.GetComponent<PetSetUp>().color);
        setJoinOutfit();
        updatePrice(getPrice());
    }
    public void ResetPet()
    {
        // When clothes were removed, setOutfit receives only the seven slot values and color from
        // NodeIOClient.clothes rather than the whole clothes object.
        if (playercustom.bar.GetComponent<barScript>().clothesRemoved)
        {
            JSONObject outfit = new JSONObject();
            foreach (string key in newOutfit.Keys)
            {
                outfit[key] = NodeIOClient.clothes[key];
            }
            outfit["color"] = NodeIOClient.clothes["color"];
            Player.GetComponent<PetSetUp>().setOutfit(outfit);
        }
        else
        {
            Player.GetComponent<PetSetUp>().setOutfit(NodeIOClient.clothes);
        }
        setJoinOutfit();
        updatePrice(getPrice());
    }
    public void savePet()
    {
        // A price above the coin balance is refused and shakes the coin text instead.
        if (currenctPrice <= NodeIOClient.db["coins"])
        {
            // clothes
            JSONObject outfit = new JSONObject();
            foreach (string key in newOutfit.Keys)
            {
                // A slot counts only if the stylist shop lists "<key>s", for example "heads" for
                // "head".
                if(ServerManager.ShopsData["stylist"]["itemsList"][key + "s"] != null)
                {
                    string current = "none";
                    if (NodeIOClient.clothes[key] != null)
                    {
                        // A worn value that begins with "db" names an inventory entry. Its first
                        // three characters are dropped, the rest is used as the key into
                        // db["inv"], and that entry's "n" gives the item name that is compared.
                        if (((string)NodeIOClient.clothes[key]).IndexOf("db") == 0)
                        {
                            current = (string)NodeIOClient.db["inv"][((string)NodeIOClient.clothes[key]).Remove(0, 3)]["n"];
                        }
                        else
                        {
                            current = (string)NodeIOClient.clothes[key];
                        }
                    }
                    // A slot is saved only if the choice differs from what is worn and exists in
                    // the shop list. Choosing "none" is therefore saved only when the list has a
                    // "none" entry.
                    if (current != newOutfit[key] && ServerManager.ShopsData["stylist"]["itemsList"][key + "s"][newOutfit[key]] != null)
                    {
                        outfit[key] = newOutfit[key];
                        NodeIOClient.clothes[key] = newOutfit[key];
                        NodeIOClient.db["outfit"][key] = newOutfit[key];
                    }
                }
            }
            // If no slot changed, nothing is sent, and a colour-only change is not stored either.
            if (outfit.Count > 0)
            {

                string tmp = outfit.ToString();
                Message msg = new Message(new byte[10 + (tmp.Length) + 8 + 10]);
                msg.bytes[0] = Message.HEADER_SESSION;
                // The colour is written locally just before the message that carries it.
                NodeIOClient.clothes["color"] = playercustom.colorSet;
                NodeIOClient.db["outfit"]["color"] = playercustom.colorSet;
                msg.SetString("styl").SetInt(playercustom.colorSet).SetString(tmp);
                NodeIOClient.Socket.Send(msg.GetBuffer());
                Player.GetComponentInChildren<Animator>().CrossFade("hurray", .2f);
                // spawn effect
                Vector3 tmpPos = new Vector3(Player.transform.position.x, Player.transform.position.y + 2, Player.transform.position.z);
                MainFunctions.spawnEffect("ConfettiBlastRainbow", tmpPos);
                // After clothes are updated, each saved slot matches newOutfit, so getPrice adds
                // nothing for it.
                setJoinOutfit();
                updatePrice(getPrice());
            }
        }
        else
        {
            // Resetting the scale to 1 after the shake keeps repeated shakes from leaving the text
            // distorted.
            coinstxt.transform.DOShakeScale(.7f, .2f, 10, 90, true).OnComplete(() =>
            {
                coinstxt.transform.localScale = new Vector3(1f, 1f, 1f);
            });
        }
    }
    public void setupCurrencies()
    {
        coins.Set(NodeIOClient.db["coins"],true);
        treats.Set(NodeIOClient.db["treats"], true);
        level.Set(NodeIOClient.db["xp"], true);
    }
    public void setJoinOutfit()
    {
        // ToList takes a copy of the keys, because assigning values while enumerating Keys
        // directly would throw.
        foreach (string key in newOutfit.Keys.ToList())
        {
            if (NodeIOClient.clothes[key] != null)
            {
                if (((string)NodeIOClient.clothes[key]).IndexOf("db") == 0)
                {
                    newOutfit[key] = (string)NodeIOClient.db["inv"][((string)NodeIOClient.clothes[key]).Remove(0, 3)]["n"];
                }
                else
                {
                    newOutfit[key] = (string)NodeIOClient.clothes[key];
                }
            }
            else
            {
                newOutfit[key] = "none";
            }
        }
    }
    public int getPrice()
    {
        int total = 0;
        foreach (string key in newOutfit.Keys)
        {
            if (ServerManager.ShopsData["stylist"]["itemsList"][key + "s"] != null)
            {
                string current = "none";
                if (NodeIOClient.clothes[key] != null)
                {
                    if (((string)NodeIOClient.clothes[key]).IndexOf("db") == 0)
                    {
                        current = (string)NodeIOClient.db["inv"][((string)NodeIOClient.clothes[key]).Remove(0, 3)]["n"];
                    }
                    else
                    {
                        current = (string)NodeIOClient.clothes[key];
                    }
                }
                // A slot is charged only if it is not "none", differs from what is worn and is
                // listed. For example, a worn "none" changed to an item with "p" 50 adds 50, while
                // picking the worn item again adds 0.
                if (newOutfit[key] != "none" && current != newOutfit[key] && ServerManager.ShopsData["stylist"]["itemsList"][key + "s"][newOutfit[key]] != null)
                {
                    total += (int)ServerManager.ShopsData["stylist"]["itemsList"][key + "s"][newOutfit[key]]["p"];
                }
            }
        }
        Debug.Log("total came to " + total);
        return total;
    }
    public void changeOutfit(string type, string item)
    {
        if (newOutfit.ContainsKey(type))
        {
            newOutfit[type] = item;
            updatePrice(getPrice());
        }
    }
    public void updatePrice(int price)
    {
        // Tweens the displayed number from the old price to the new one over 0.7 s, calling
        // UpdateTxt at each step. currenctPrice jumps to the target at once.
        DOTween.To(UpdateTxt, currenctPrice, price, .7f);
        currenctPrice = price;
    }
    public void UpdateTxt(float amount)
    {
        // Each tween step recolours the text: red with a dark red shadow and outline once the
        // shown amount exceeds the coin balance, gold with brown otherwise.
        if(amount > NodeIOClient.db["coins"])
        {
            coinstxt.color = new Color32(255, 20, 0, 255);
            coinstxt.GetComponent<Shadow>().effectColor = new Color32(119, 36, 36,255);
            coinstxt.GetComponent<Outline>().effectColor = new Color32(119, 36, 36,255);
        }
        else
        {
            coinstxt.color = new Color32(253, 220, 53, 255);
            coinstxt.GetComponent<Shadow>().effectColor = new Color32(96, 61, 29, 255);
            coinstxt.GetComponent<Outline>().effectColor = new Color32(96, 61, 29, 255);
        }
        // The value is floored and formatted with group separators, so 1234.7 becomes "1,234" in
        // an English culture.
        coinstxt.text = Mathf.Floor(amount).ToString("n0");
    }
    public void handleMessage(Message msg)
    {
        // Fields are read in order: the type string, then its payload. "a" reads two more strings,
        // and the other cases read one int.
        switch (msg.GetString())
        {
            case "a":
                MainFunctions.Alert(msg.GetString(), msg.GetString());
                break;
            case "uxp":
                level.updateAmount(msg.GetInt());
                break;
            case "upc":
                coins.updateAmount(msg.GetInt());
                break;
            case "upt":
                treats.updateAmount(msg.GetInt());
                break;
        }
    }
    public void handleJoinedRoom(NodeRoom room)
    {

    }
    public void handleLeftRoom(NodeRoom room)
    {

    }
    public void handleRoomMessage(NodeRoom room, Message msg)
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
}
