using UnityEngine;
using UnityEngine.UI;

public class inputRemove : InputField {
    // Start is called before the first frame update
    protected override void Start() {
        // Casts all bits set into the keyboard type enum.
        keyboardType = (TouchScreenKeyboardType)~0;
        base.Start();
    }

    // Update is called once per frame
    void Update() {

    }

}
