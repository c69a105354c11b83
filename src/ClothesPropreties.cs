/// <summary>
/// Animations a worn piece of clothing gives the pet; "null" keeps the pet's own.
/// </summary>
public interface ClothesPropreties
{
    string WalkAnim();
    string RunAnim();
    string IdleAnim();
}
