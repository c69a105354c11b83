/*
 * Moves this object toward the mouse within its parent's space each frame. The parent-to-mouse
 * offset is flipped by the sign of each lossyScale axis and optionally box-clamped. It is then
 * scaled by power and capped at maxDistance, and the object steps at most maxmoveperframe toward
 * that target.
 */
using UnityEngine;

public class eyeController : MonoBehaviour
{
    public float power = 1; //this is the distance/speed ratio for the max distance
    public float maxDistance = 2;
    public float maxmoveperframe = 0.0001f;
    public float maxX = 9999;
    public float minX = -9999;
    public float maxY = 9999;
    public float minY = -9999;
    void Update()
    {
        Vector3 moveVector = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.parent.position;
        moveVector=new Vector3(moveVector.x*Mathf.Sign(transform.lossyScale.x),Mathf.Sign(transform.lossyScale.y)*moveVector.y, Mathf.Sign(transform.lossyScale.z)*moveVector.z);
        // The bounds apply only if at least one of them differs from its ±9999 default.
        if (!(maxX==9999&&minX==-9999&&maxY==9999&&minY==-9999))
        {
            moveVector=new Vector3(Mathf.Min(maxX, Mathf.Max(minX,moveVector.x)), Mathf.Min(maxY, Mathf.Max(minY,moveVector.y)), moveVector.z);
        }
        // For example, an offset of (3,0,0) with power 1 and maxDistance 2 gives a target of
        // (2,0,0).
        Vector3 finalPos = Vector3.ClampMagnitude(moveVector * power, maxDistance);
        Vector3 movement = finalPos-transform.localPosition;
        transform.localPosition+=Vector3.ClampMagnitude(movement, maxmoveperframe);
    }

    void Start()
    {
        
    }
}
