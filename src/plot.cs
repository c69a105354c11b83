using UnityEngine;

/// <summary>
/// A garden plot that seeds are planted in and trees grow from.
/// </summary>
public interface plot
{
    GameObject getGameObject();
    bool canPlant();
}
