/// <summary>
/// Adds nothing to AbstractWin except fixing the win type to WIN_TYPE.FLYING_SACK for the given
/// amount.
/// </summary>
public class FlyingSackWin : AbstractWin {
	public FlyingSackWin(int sackWinAmount) : base(WIN_TYPE.FLYING_SACK, sackWinAmount) {
	}
}
