using UnityEngine;

/// <summary>
/// Exposes the effect name set in the inspector through EffectNameGrabber.
/// </summary>
public class EffectName : MonoBehaviour, EffectNameGrabber
{
    public string effect;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public string getEffect()
    {
        return effect;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
