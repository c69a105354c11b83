using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class setNoDestroy : MonoBehaviour {

	public GameObject obj;

	void Start () {
		// Keeps obj, not this object, alive across scene loads.
		DontDestroyOnLoad (obj);
	}
	// Update is called once per frame
	void Update () {
	}
}
