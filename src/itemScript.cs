/*
 * Shows one outfit item as a clickable tile in a bar owned by barScript. initItem stores the
 * item's type and name, highlights the tile when it matches the pet's current outfit for that
 * type, and shows a sprite from the item's loaded prefab. A click reports the tile to the bar and
 * then highlights it. setPrice styles the price for coins or tokens, and initcolor tints the tile
 * only when colorful was set by initItem.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SimpleJSON;
using DG.Tweening;

public class itemScript : MonoBehaviour, IPointerClickHandler {

	public string item;
	public string type;
	
	public GameObject container;

	public GameObject bar;

	public bool colorful;

	public Text price;
	public Image priceSprite;

	// Use this for initialization
	void Start () {
	
	}

	public void initItem(string typ, string itm, bool colors=true){
		colorful = colors;
		type = typ;
		item = itm;
		// A match highlights this tile and tells the bar it is the default for this type.
		if(bar.GetComponent<barScript>().pet.GetComponent<PetSetUp>().outfit[typ] == itm){
			selected ();
			bar.GetComponent<barScript> ().itemDefault(gameObject);
		}
		container.GetComponent<Image>().overrideSprite = findSprite(Library.LoadAsset<GameObject>("outfit/"+typ+"/"+item));
	}

	public void setPrice(JSONNode data){
		if(data["p"] != null){
			// "n0" adds group separators and no decimals, e.g. 12500 becomes "12,500" in an
			// English culture.
			price.text = ((int)data["p"]).ToString("n0");
			// Only "g" picks the coin style; any other currency value gets the token style.
			if(data["c"] == "g"){
				priceSprite.sprite = Library.LoadAsset<Sprite>("coins");
				price.color = new Color32(253, 220, 53, 255);
				price.GetComponent<Shadow>().effectColor = new Color32(96, 61, 29, 255);
				price.GetComponent<Outline>().effectColor = new Color32(96, 61, 29, 255);
			} else {
				priceSprite.sprite = Library.LoadAsset<Sprite>("tokens");
				price.color = new Color32(28, 134, 237, 255);
				price.GetComponent<Shadow>().effectColor = new Color32(0, 64, 112, 255);
				price.GetComponent<Outline>().effectColor = new Color32(0, 64, 112, 255);
			}
		}
	}

	/// <summary>
	/// Depth-first search that checks the node itself, then each child in order, and returns the
	/// first sprite on a node named "color1" or "icon", or null if none is found.
	/// </summary>
	Sprite findSprite(GameObject search){
		if(search.name == "color1" || search.name == "icon"){
			return search.GetComponent<SpriteRenderer>().sprite;
		} else {
			foreach(Transform child in search.transform){
				if(child.name == "color1" || child.name == "icon"){
					return child.GetComponent<SpriteRenderer>().sprite;
				} else {
					Sprite found = findSprite(child.gameObject);
					if(found != null){
						return found;
					}
				}
			}
			return null;
		}

	}

	public void OnPointerClick(PointerEventData p){
		bar.GetComponent<barScript> ().itemClicked (gameObject, type, item);
		selected ();
	}

	public void selected(){
		GetComponent<Image>().sprite = Library.LoadAsset<Sprite>("itemselected");
		transform.DOPunchScale(new Vector3(.15f, .15f, .15f), .5f, 5, 0f);
	}

	public void unselected(){
		GetComponent<Image>().sprite = Library.LoadAsset<Sprite>("itemnotselected");
		transform.DOScale(new Vector3(1, 1, 1), .5f);
	}

	public void initcolor(int color){
		if(colorful){
			// Unpacks 0xRRGGBB, e.g. 0x3366CC gives R 51, G 102 and B 204; higher bits are dropped
			// and alpha is always 255.
			byte R = (byte)((color >> 16) & 0xff);   
			byte G = (byte)((color >>  8) & 0xff);   
			byte B = (byte)((color >>  0) & 0xff);
			container.GetComponent<Image>().color = new Color32(R, G, B, 255);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
	}
