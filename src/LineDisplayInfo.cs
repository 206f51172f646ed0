/// <summary>
/// Holds a line number, set by the constructor and read-only to outside code.
/// </summary>
public class LineDisplayInfo
{
	int _lineNumber;

	public int lineNumber
	{
		get
		{
			return this._lineNumber;
		}
		private set
		{
			this._lineNumber = value;
		}
	}

	public LineDisplayInfo(int lineNumber)
	{
		this.lineNumber = lineNumber;
	}
}
