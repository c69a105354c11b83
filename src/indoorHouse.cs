using UnityEngine;

/// <summary>
/// The house of the scene (houseSetUp at home, ShopSetUp in a shop): its light and its rooms' items.
/// </summary>
public interface indoorHouse
{
    bool IsDark();
    void switchLight();
    void addItem(string room, string id, GameObject obj, bool spawn);
}
