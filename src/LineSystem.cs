/// <summary>
/// Holds only an empty constructor and two empty private methods.
/// </summary>
public class LineSystem
{
    public LineSystem()
    {

    }

    void preGoDisplay()
    {
    }

    void doNothingOnGo()
    {
    }
}
