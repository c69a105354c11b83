/// <summary>
/// A fruit hanging on a tree: picked up (Held) and let go in the room (LetGoOutside).
/// </summary>
public interface FruitsScript
{
    void setTree(plot plot, TreesScript tree);
    void Init(int n);
    void Held();
    void LetGoOutside();
}
