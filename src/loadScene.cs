using UnityEngine;

public class loadScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	/// <summary>
	/// Takes the scene name from the caller, such as a UI event, and loads it through Library.
	/// </summary>
	public void load(string txt)
	{
		Library.LoadScene(txt);
	}

    void Update () {
		
	}
}
