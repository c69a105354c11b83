/*
 * Keeps this object tracking the static Target horizontally, placed five units to its right, while
 * its own y and z stay where they are.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    private bool followTarget=true;
    public static GameObject Target;
    public static GameObject ourCamera;
    // Use this for initialization
    void Start()
    {
        // Publishes this object through the static ourCamera field once Start has run, so other
        // scripts can reach the camera.
        ourCamera = this.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (followTarget)
        {
            this.gameObject.transform.position = new Vector3(Target.transform.position.x+5, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        }
    }
}
