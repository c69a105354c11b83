/*
 * Forwards a press to the Obstacle on bananaObs, then destroys this object.
 */
using UnityEngine;

public class bananamouse : MonoBehaviour {
	public GameObject bananaObs;
	void Start () {
        
	}
	public void mousedown () {
		bananaObs.GetComponent<Obstacle>().mousedown();
		Destroy(this.gameObject);
	}

	void Update () {
        
    }
}
