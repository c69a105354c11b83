using UnityEngine;

public class gotoScene : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    /// <summary>
    /// Loads the named scene; the string must match a scene that Library can load.
    /// </summary>
    public void goTo(string str) {
        Library.LoadScene(str, true);
    }

    // Update is called once per frame
    void Update() {

    }
}
