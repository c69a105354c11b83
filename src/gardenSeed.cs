/// <summary>
/// A seed that can be planted when it touches a free plot.
/// </summary>
public interface gardenSeed
{
    bool canPlant();
    void planted();
}
