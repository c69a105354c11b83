/// <summary>
/// Takes an item's player data (itemInfo.pdata) when itemInfo.InitItem runs, after itemData.
/// </summary>
public interface itemPData<T>
{
    void processData(T data);
}
