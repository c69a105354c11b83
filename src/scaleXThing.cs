/*
 * In OnGUI, flips local x scale whenever world x scale is negative, and sets local z to 1.
 */
using UnityEngine;

public class scaleXThing : MonoBehaviour
{

    void Start()
    {
        
    }

    private void OnGUI() {
        if(transform.lossyScale.x<0){
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y,1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
