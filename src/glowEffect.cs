/// <summary>
/// An item that glows in the dark: MainFunctions turns the glow on when the light goes off.
/// </summary>
public interface glowEffect
{
    void EnableGlow();
    void DisableGlow();
}
