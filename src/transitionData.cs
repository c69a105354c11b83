using UnityEngine;

public class transitionData : MonoBehaviour
{
    public System.Action callback=null;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// This does nothing when no callback is set. The callback is not cleared, so later calls run
    /// it again.
    /// </summary>
    public void doAction() {
        if (callback != null) {
            callback();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
