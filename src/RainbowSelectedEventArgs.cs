using System;
/// <summary>
/// Rainbow selected event.
/// </summary>
public class RainbowSelectedEventArgs : EventArgs
{
    private int _RainbowIndex;
    public RainbowSelectedEventArgs()
    {

    }
	/// <summary>
	/// Gets or sets the index of the rainbow selected.
	/// </summary>
	/// <value>The index of the rainbow.</value>
    public int RainbowIndex
    {
        get { return _RainbowIndex; }
        // Any int is stored unchecked, including negatives, and reads as 0 until set.
        set { _RainbowIndex = value; }
    }
}
