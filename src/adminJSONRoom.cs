/*
 * Builds a JSON snapshot of every item under this object and logs it together with a separate
 * price table. Each item's entry records placement, scale, rotation, sorting order, purchase data
 * and flags for certain components. Prices are keyed by the item being bought.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Rendering;
public class adminJSONRoom : MonoBehaviour {
	void Start(){
	}

    public void getData() {
        JSONNode itemsToSave = new JSONObject();
        JSONNode prices = new JSONObject();
    	itemInfo[] allItems = this.gameObject.GetComponentsInChildren<itemInfo>();
    	int c = 0;
    	foreach(itemInfo item in allItems){
    		// Items without a known shop entry are keyed by name plus a running counter, e.g.
    		// lamp0 and chair1, so duplicates of one name stay distinct.
    		string itemPos = item.itemName+c.ToString();
    		if(item.id != "-1" && ServerManager.ShopsData[ServerManager.currentShop]["items"][item.id] != null){
    			// Parsing the serialized shop entry gives a separate copy, so the fields written
    			// below leave ShopsData unchanged.
    			itemsToSave[item.id] = JSON.Parse(ServerManager.ShopsData[ServerManager.currentShop]["items"][item.id].ToString());
    			itemPos = item.id;
    		}

    		// SimpleJSON creates missing nested objects on assignment, so this and the later
    		// writes build the entry.
    		itemsToSave[itemPos]["r"] = "1";
    		if(item.transform.localScale.y != 1){
                itemsToSave[itemPos]["s"] = item.transform.localScale.y;
            }

    		itemBuy buyMechanic = item.GetComponent<itemBuy>();
            if(buyMechanic != null){
            	itemsToSave[itemPos]["buy"] = buyMechanic.itemToBuy;
            	prices[buyMechanic.itemToBuy]["p"] = buyMechanic.price;
            	if(buyMechanic.currency == null){
            		// A null currency is saved as g.
            		prices[buyMechanic.itemToBuy]["c"] = "g";
            	}else{
            		prices[buyMechanic.itemToBuy]["c"] = buyMechanic.currency;
            	}
            }

            priceTagData priceTag = item.GetComponent<priceTagData>();
            if(priceTag != null){
            	itemsToSave[itemPos]["data"]["p"] = priceTag.priceint;
            	itemsToSave[itemPos]["data"]["c"] = priceTag.currency;
            }

            Rigidbody2D body = item.GetComponent<Rigidbody2D>();
            if(body != null && body.isKinematic){
    			itemsToSave[itemPos]["rem"]["rb"] = true;
            }

            if(item.GetComponent<openPackage>() != null){
            	itemsToSave[itemPos]["rem"]["op"] = true;
            }

            if(item.GetComponent<EatIt>() != null){
                itemsToSave[itemPos]["rem"]["ea"] = true;
            }

    		itemsToSave[itemPos]["n"] = item.itemName;
            // Rounds to two decimals: x 1.236 becomes 123.6, rounds to 124, then 1.24.
            itemsToSave[itemPos]["x"] = (double)(Mathf.Round(item.transform.position.x * 100f) / 100f);
            itemsToSave[itemPos]["y"] = (double)(Mathf.Round(item.transform.position.y * 100f) / 100f);
            itemsToSave[itemPos]["rot"] = (double)(Mathf.Round(item.transform.rotation.eulerAngles.z * 100f) / 100f);
            
            if(item.GetComponent<SortingGroup>() != null){
            	itemsToSave[itemPos]["sortingId"] = item.GetComponent<SortingGroup>().sortingOrder;
            }else{
            	itemsToSave[itemPos]["sortingId"] = item.sortingId;
            }
    		c++;
    	}

    	Debug.Log(itemsToSave.ToString());
    	Debug.Log(prices.ToString());
    }

	void Update(){
	}
}
