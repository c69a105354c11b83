/*
 * Fills the wheel's item slots from JSON and shows one sparkle effect on a chosen slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class wheelItems : MonoBehaviour
{
    public GameObject[] items;
    public GameObject effect;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void setUp(JSONNode itemsArr)
    {
        Debug.Log("setting up the thing");
        int slot = 0;
        // Entries fill slots in enumeration order, so itemsArr must have no more entries than
        // items; "n" names a sprite under wheel/ and "a" is the amount text.
        foreach (KeyValuePair<string, JSONNode> p in itemsArr)
        {
            Debug.Log("item is " + p.Value.ToString());
            Debug.Log("wheel/" + (string)p.Value["n"]);
            items[slot].GetComponentInChildren<Image>().sprite = Library.LoadAsset<Sprite>("wheel/" + (string)p.Value["n"]);
            //changer la qte
            Text amountText = items[slot].GetComponentInChildren<Text>();
            amountText.text = (string)p.Value["a"];
            // Cash amounts get their own text, shadow and outline colours.
            if (p.Value["n"] == "cash"){
                amountText.color = new Color32(56, 190, 232, 255);
                amountText.GetComponent<Shadow>().effectColor = new Color32(20, 100, 122, 255);
                amountText.GetComponent<Outline>().effectColor = new Color32(20, 100, 122, 255);
            }
            slot += 1;
        }
    }

    public void removeEffect()
    {
        if (effect != null)
        {
            Destroy(effect);
            effect = null;
        }
    }

    public void doEffectOn(int num)
    {
        removeEffect();
        // num counts from 1, so 1 sparkles items[0]; the old effect is removed first, so only one
        // stays.
        num -= 1;
        effect = MainFunctions.spawnEffect("ItemSparkleYellow", items[num].transform, items[num].transform.position);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
