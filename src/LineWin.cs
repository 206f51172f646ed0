/// <summary>
/// Adds nothing to AbstractWin except fixing the win type to WIN_TYPE.LINE for the given amount.
/// </summary>
public class LineWin : AbstractWin {
	public LineWin(int winAmount) : base(WIN_TYPE.LINE, winAmount) {
	}
}
