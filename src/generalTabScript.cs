/*
 * Keeps one tab selected at a time. open unselects the previous button, selects the new one and
 * asks the generalBar on this object's parent to show that tab by name, and reset reopens the
 * default tab.
 */
using UnityEngine;

public class generalTabScript : MonoBehaviour
{
        GameObject old;
        GameObject olddefault;
	// Use this for initialization
	void Start ()
	{

	}
	
        public void open(GameObject btn){
                if(old != null)
                old.GetComponent<generalTabButton>().unselected();
                old = btn;
                old.GetComponent<generalTabButton>().selected();
                transform.parent.GetComponent<generalBar<string,GameObject,string,string>>().open(old.GetComponent<generalTabButton>().tabname);
        }
        public void setDefault(GameObject btn){
                olddefault = btn;
                open(btn);

        }
        public void reset(){
                open(olddefault);
        }
	// Update is called once per frame
	void Update ()
	{

	}
}
