/// <summary>
/// Gives the name of the effect to spawn when a plant appears.
/// </summary>
public interface EffectNameGrabber
{
    string getEffect();
}
