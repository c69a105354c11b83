/*
 * Sell screen that moves inventory items into a sell list and sells them for coins. Start lists
 * the non-room entries of NodeIOClient.db["inv"], grouped by item name "n" into one itemSell row
 * per name with a count. Clicking a row moves one unit between the inventory rows (ItemsSpawned)
 * and the sell rows (ItemsSpawnedSell) and updates currenctPrice. sellIt removes the chosen
 * entries from the local inventory and the MainMenu bars, sends one message with their ids and the
 * total price, and closes. The static main is set in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;
using DG.Tweening;

public class sellItems : MonoBehaviour {
	public static sellItems main;

	/// <summary>
	/// Maps each listed inventory entry's JSON node to its id; sellIt searches it to find ids for
	/// items sold in quantities above one.
	/// </summary>
	public Dictionary<JSONNode,string> Items = new Dictionary<JSONNode,string>();
	/// <summary>
	/// Both row dictionaries are keyed by item name, one row per name, and the row's count is the
	/// number of units.
	/// </summary>
	public Dictionary<string,GameObject> ItemsSpawned = new Dictionary<string,GameObject>();
	public Dictionary<string,GameObject> ItemsSpawnedSell = new Dictionary<string,GameObject>();

	public Transform invParent;
	public Transform sellParent;
	JSONNode ourInv;
	/// <summary>
	/// Running total of sell prices for the units now in the sell list.
	/// </summary>
	int currenctPrice = 0;
	public Text coinstxt;

	void Start () {
		main = this;
		UpdateTxt(currenctPrice);
		setUp(NodeIOClient.db["inv"]);
	}

	public void sellIt()
	{
		if(ItemsSpawnedSell.Count > 0)
		{
			JSONArray whatToRemoveFromInv = new JSONArray();
			bool refreshRoom = false;
			bool refreshClothe = false;
			foreach(KeyValuePair<string,GameObject> pair in ItemsSpawnedSell)
			{
				itemSell thisItemSell = pair.Value.GetComponent<itemSell>();
				string nameOfItem = (string)thisItemSell.data["n"];
				// With a count of 1 the row's own id is sold. With a larger count, the ids are the
				// first matching-name entries found in Items. Example: a count of 3 for one name
				// takes the first three entries in Items with that name.
				if(thisItemSell.countInt == 1)
				{
					whatToRemoveFromInv.Add(thisItemSell.id);
					// remover de l'inv
					NodeIOClient.db["inv"].Remove(thisItemSell.id);
					// The bars and the room are only updated in the MainMenu scene; in other
					// scenes only the local inventory changes.
					if(SceneManager.GetActiveScene().name == "MainMenu")
					{
						// Removal is tried in the inventory bar, then the clothes bar, then the
						// current room. refreshRoom or refreshClothe is set when that bar held the
						// item.
						if(!inventoryBar.main.removeMe(thisItemSell.id, true))
						{
							if(!clothesBar.main.removeMe(thisItemSell.id, true))
							{
								houseSetUp.main.remItem("current",thisItemSell.id, true);
							}
							else
							{
								refreshClothe = true;
							}
						}
						else
						{
							refreshRoom = true;
						}
					}
				}
				else 
				{
					int currentAmount = 0;
					foreach(KeyValuePair<JSONNode,string> itemPair in Items)
					{
						if(currentAmount >= thisItemSell.countInt)
							break;
						if(itemPair.Key["n"] == nameOfItem)
						{
							whatToRemoveFromInv.Add(itemPair.Value);
							NodeIOClient.db["inv"].Remove(itemPair.Value);
							if(SceneManager.GetActiveScene().name == "MainMenu")
							{
								if(!inventoryBar.main.removeMe(itemPair.Value, true))
								{
									if(!clothesBar.main.removeMe(itemPair.Value, true))
									{
										houseSetUp.main.remItem("current",itemPair.Value, true);
									}
									else
									{
										refreshClothe = true;
									}
								}
								else
								{
									refreshRoom = true;
								}
							}
							currentAmount += 1;
						}
					}
				}
			}

			// DEPUIS LE RETRAIT DE L'INVENTAIRE DE CHAQUE OBJETS (EN LOCAL)
			string cpy = whatToRemoveFromInv.ToString();
			Debug.Log(cpy);
			// The buffer is sized from the JSON length plus fixed room. Byte 0 marks a session
			// message. Payloads longer than 65000 characters go under "selll" with SetLongString
			// instead of "sell" with SetString, followed by the price and the id array.
			Message _toServ = new Message(new byte[100 + cpy.Length  + 8]);	
	        _toServ.bytes[0] = Message.HEADER_SESSION;
	        if(cpy.Length > 65000)
	        	_toServ.SetString("selll").SetInt(currenctPrice).SetLongString(cpy);
	        else
	        	_toServ.SetString("sell").SetInt(currenctPrice).SetString(cpy);
			NodeIOClient.Socket.Send(_toServ.GetBuffer());

			// The bars are refreshed once after the loop rather than once per removed item.
			if(refreshRoom)
			{
				inventoryBar.main.initRefresh();
			}

			if(refreshClothe)
			{
				clothesBar.main.initRefresh();
			}
		}


		// Close runs even when nothing was in the sell list.
		Close();
	}

	public void setUp(JSONNode inv)
	{
		foreach(KeyValuePair<string,JSONNode> pair in inv)
      	{
	        string id = pair.Key;
	        JSONNode item = pair.Value;

			itemInfo itemInfo_ = Library.LoadAsset<GameObject>("items/"+item["n"]).GetComponent<itemInfo>();

			// Only entries whose "r" is "0" are listed; all others are skipped and never enter
			// Items.
			if(item["r"] == "0")
			{
				// L'ITEM N,EST PAS UN ITEM DE CHAMBRE
				Items.Add(item, id);
				// The first entry with a given name creates the row with that entry's id and its
				// prefab's sellPrice; later entries only raise the count.
				if(!ItemsSpawned.ContainsKey((string) item["n"]))
				{
					// on spawn une fois un objet de cet nom la
					GameObject ourSellItem = Instantiate(Library.LoadAsset("itemSell"),invParent);	

					GameObject prefab = Library.LoadAsset<GameObject>("items/"+item["n"]);
					Sprite itemIcon = findSprite(prefab);

					ourSellItem.GetComponent<itemSell>().icon.sprite = itemIcon;
					ourSellItem.GetComponent<itemSell>().data = item;
					ourSellItem.GetComponent<itemSell>().id = id;
					ourSellItem.GetComponent<itemSell>().price = prefab.GetComponent<itemInfo>().sellPrice;

					ourSellItem.GetComponent<itemSell>().onClickCallback = transferToSell;

					ItemsSpawned[(string) item["n"]] = ourSellItem;
				}
				else
				{
					ItemsSpawned[(string) item["n"]].GetComponent<itemSell>().addCount(1);
				}
			}
		}
	}

	public void updatePrice(int price)
	{
		// The coin text tweens from the old total to the new one over 0.4 s. currenctPrice changes
		// right away, so a second click during the tween adds to the new total.
		DOTween.To(UpdateTxt, currenctPrice, price, 0.4f);
		currenctPrice = price;
	}

	public void UpdateTxt(float amount)
	{
		// The text is floored and formatted with thousands separators and no decimals.
		coinstxt.text = Mathf.Floor(amount).ToString("n0");
	}


	/// <summary>
	/// Moves one unit into the sell list, creating its row on first use. It takes the price from
	/// the inventory row and removes that row once its count reaches 0. Example: an inventory row
	/// with count 2 clicked twice leaves a sell row with count 2 and no inventory row.
	/// </summary>
	public void transferToSell(GameObject obj)
	{
		JSONNode item = obj.GetComponent<itemSell>().data;
		if(!ItemsSpawnedSell.ContainsKey((string) item["n"]))
		{
			GameObject ourSellItem = Instantiate(Library.LoadAsset("itemSell"),sellParent);	

			GameObject prefab = Library.LoadAsset<GameObject>("items/"+item["n"]);
			Sprite itemIcon = findSprite(prefab);

			ourSellItem.GetComponent<itemSell>().icon.sprite = itemIcon;
			ourSellItem.GetComponent<itemSell>().data = item;
			ourSellItem.GetComponent<itemSell>().id = obj.GetComponent<itemSell>().id;
			ourSellItem.GetComponent<itemSell>().price = prefab.GetComponent<itemInfo>().sellPrice;

			ourSellItem.GetComponent<itemSell>().onClickCallback = transferToInv;

			ItemsSpawnedSell[(string) item["n"]] = ourSellItem;
		}
		//pas encore ajouté à sell, donc on augmente juste le count
		else
		{
			ItemsSpawnedSell[(string) item["n"]].GetComponent<itemSell>().addCount(1);
		}
		ItemsSpawnedSell[(string) item["n"]].transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 5, 0).OnComplete(() => {
			ItemsSpawnedSell[(string) item["n"]].transform.DOScale(new Vector3(1,1,1),0.1f);
		});
		// RemCount returns the remaining count; at 0 the row is destroyed and removed, so
		// transferToInv will create it again.
		int reminv = ItemsSpawned[(string) item["n"]].GetComponent<itemSell>().RemCount(1);
		Debug.Log("price is " + ItemsSpawned[(string) item["n"]].GetComponent<itemSell>().price);
		updatePrice(currenctPrice + ItemsSpawned[(string) item["n"]].GetComponent<itemSell>().price);
		if(reminv == 0)
		{
			Destroy(ItemsSpawned[(string) item["n"]]);
			ItemsSpawned.Remove((string) item["n"]);
		}
	}

	public void transferToInv(GameObject obj)
	{
		JSONNode item = obj.GetComponent<itemSell>().data;
		if(!ItemsSpawned.ContainsKey((string) item["n"]))
		{
			GameObject ourSellItem = Instantiate(Library.LoadAsset("itemSell"),invParent);	
			GameObject prefab = Library.LoadAsset<GameObject>("items/"+item["n"]);
			Sprite itemIcon = findSprite(prefab);

			ourSellItem.GetComponent<itemSell>().icon.sprite = itemIcon;
			ourSellItem.GetComponent<itemSell>().data = item;
			ourSellItem.GetComponent<itemSell>().id = obj.GetComponent<itemSell>().id;
			ourSellItem.GetComponent<itemSell>().price = prefab.GetComponent<itemInfo>().sellPrice;
			ourSellItem.GetComponent<itemSell>().onClickCallback = transferToSell;

			ItemsSpawned[(string) item["n"]] = ourSellItem;
		}
		//pas encore ajouté a ItemsSpawned, donc on augmente juste le count
		else
		{
			ItemsSpawned[(string) item["n"]].GetComponent<itemSell>().addCount(1);
		}

		
		ItemsSpawned[(string) item["n"]].transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 5, 0).OnComplete(() => {
			ItemsSpawned[(string) item["n"]].transform.DOScale(new Vector3(1,1,1),0.1f);
		});



		// The price is subtracted before RemCount, because the sell row may be destroyed below.
		updatePrice(currenctPrice - ItemsSpawnedSell[(string) item["n"]].GetComponent<itemSell>().price);

		int reminv = ItemsSpawnedSell[(string) item["n"]].GetComponent<itemSell>().RemCount(1);
		if(reminv == 0)
		{
			Destroy(ItemsSpawnedSell[(string) item["n"]]);
			ItemsSpawnedSell.Remove((string) item["n"]);
		}

	}

	/// <summary>
	/// Searches depth-first for an object named color1 or icon and returns its SpriteRenderer's
	/// sprite. It checks the object itself first, then each child in order, and returns null when
	/// none matches.
	/// </summary>
	Sprite findSprite(GameObject search)
	{
		if(search.name == "color1" || search.name == "icon")
		{
			return search.GetComponent<SpriteRenderer>().sprite;
		}
		foreach(Transform child in search.transform)
		{
			if(child.name == "color1" || child.name == "icon")
			{
				return child.GetComponent<SpriteRenderer>().sprite;
			}
			else
			{	
				Sprite found = findSprite(child.gameObject);
				if(found != null)
					return found;
			}
		}
		return null;
	}

  public void Open(){
    GetComponent<CanvasGroup>().alpha = 0;
    GetComponent<CanvasGroup>().DOFade(1,0.5f);
    // The panel starts transparent at y 50 and slides to -5 while fading in.
    GetComponent<RectTransform>().anchoredPosition = new Vector3(0,50,0);
    GetComponent<RectTransform>().DOAnchorPosY(-5,0.5f);
  }

  public void Accept(){
    Close();
  }

  public void Close(){
    GetComponent<CanvasGroup>().DOFade(0,0.5f);
    GetComponent<RectTransform>().DOAnchorPosY(-40,0.5f);
    // Destruction waits 0.5 s so that the fade and slide can finish.
    Invoke("destroyParent",0.5f);
  }

  public void destroyParent(){
    Destroy(gameObject);
  }

  void Update () {
	}
}
