/*
 * One sellable stack in a UI list. A click passes this GameObject to onClickCallback, and addCount
 * and RemCount change the stack size and redraw its "xN" label.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SimpleJSON;

public class itemSell : MonoBehaviour, IPointerClickHandler {
    public Image icon;
    public Text count;
    public string id = "-1";
    public int price;
    public int countInt = 1;
    public Action<GameObject> onClickCallback;
    public SimpleJSON.JSONNode data;

    // Use this for initialization
    void Start () {
    }

    public void OnPointerClick(PointerEventData ev) {
        // onClickCallback must be assigned before the first click, otherwise invoking it throws
        // NullReferenceException.
        onClickCallback(gameObject);
    }

    public int addCount(int s) {
        countInt += s;
        count.text = "x" + countInt;
        return countInt;
    }

    public int RemCount(int s) {
        countInt -= s;
        // At exactly zero the label shows "0" without the "x"; any other value, including negative
        // ones, keeps the "xN" form.
        if (countInt == 0) {
            count.text = countInt + "";
        }else
            count.text = "x" + countInt;
        return countInt;
    }
    // Update is called once per frame
    void Update () {
	
	}
}
