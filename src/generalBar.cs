/// <summary>
/// An inventory bar: open(T1) shows a tab, itemClicked(T2, T3, T4) is told which slot was clicked.
/// </summary>
public interface generalBar<T1, T2, T3, T4>
{
    void open(T1 name);
    void itemClicked(T2 obj, T3 type, T4 item);
}
