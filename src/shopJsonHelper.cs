using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;
public class shopJsonHelper : MonoBehaviour {


	/// <summary>
	/// price applies only when buyable is set.
	/// </summary>
	public bool buyable = false;

	public int price;
	void Start () {		
	}
	// Update is called once per frame
	void Update () {
	}
}
