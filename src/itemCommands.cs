/// <summary>
/// What an item does as it is dragged out of an inventory bar, dropped in the room, picked up,
/// released, or put back into the inventory.
/// </summary>
public interface itemCommands
{
    void itemOutOfInv(string itemid);
    void itemOutOfInvDropped(string itemid);
    void itemHeldUp();
    void itemInInv();
    void itemPointerUp();
}
