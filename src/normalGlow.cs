using UnityEngine;

/// <summary>
/// Turns every halo object on or off together.
/// </summary>
public class normalGlow : MonoBehaviour, glowEffect
{

    public GameObject[] halo;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void EnableGlow()
    {
        foreach (GameObject hale in halo)
        {
            hale.SetActive(true);
        }
    }

    public void DisableGlow()
    {
        foreach (GameObject hale in halo)
        {
            hale.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {   
    }
}
