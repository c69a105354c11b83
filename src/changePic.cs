using UnityEngine;

/// <summary>
/// Puts the texture in shit into the renderer's emission map once at start.
/// </summary>
public class changePic : MonoBehaviour
{
    public Texture shit;
    // Use this for initialization
    void Start()
    {
        // Using .material gives this renderer its own material instance, so the shared material is
        // not changed.
        this.GetComponent<Renderer>().material.SetTexture("_EmissionMap", shit);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
