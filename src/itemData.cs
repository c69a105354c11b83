/// <summary>
/// Takes an item's data (itemInfo.data) when itemInfo.InitItem runs.
/// </summary>
public interface itemData<T>
{
    void processData(T data);
}
