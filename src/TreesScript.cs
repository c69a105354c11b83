/// <summary>
/// A grown plant of a plot that bears fruit.
/// </summary>
public interface TreesScript
{
    void setPlot(plot plot);
    void setFruit(string seed, int num);
    void substractNum(int n);
}
