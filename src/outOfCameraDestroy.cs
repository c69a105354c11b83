using UnityEngine;

/// <summary>
/// Destroys the object once it lies fully left of the camera view, with some margin.
/// </summary>
public class outOfCameraDestroy : MonoBehaviour
{

    public float multiplier = 1.3f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The left edge is camera x minus half the view width (size × aspect). With size 5 and
        // 16:9 that is x − 8.89, and the object must sit 1.3 widths beyond it.
        if(Camera.main.transform.position.x - Camera.main.orthographicSize * Screen.width/Screen.height > gameObject.transform.position.x + GetComponentInChildren<Renderer>().bounds.size.x*multiplier){
            Destroy(gameObject);
        }
    }
}
