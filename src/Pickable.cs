/// <summary>
/// An item the pet can pick up and drop.
/// </summary>
public interface Pickable
{
    void OnPickUp();
    void OnDrop();
}
