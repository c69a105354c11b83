using UnityEngine;
using SimpleJSON;

public class loadLocalPet : MonoBehaviour {

	// Use this for initialization
	void Start () {
       string txt=PlayerPrefs.GetString("clothes", "");
       // With no saved outfit, random clothes are used.
       if(txt!="")
        {
            GetComponent<PetSetUp>().setOutfit(JSON.Parse(txt));
        }
        else
        {
            gameObject.AddComponent<randomizeClothes>();
        }


    }
    // Update is called once per frame
    void Update () {
		
	}
}
