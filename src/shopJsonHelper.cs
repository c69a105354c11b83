using UnityEngine;
using UnityEngine.UI;
using MyMenu;
using StatsHolderSpace;
using RedBlueGames.Tools.TextTyper;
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
