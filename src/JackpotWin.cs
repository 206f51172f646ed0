/// <summary>
/// Adds nothing to AbstractWin except fixing the win type to WIN_TYPE.JACKPOT for the given amount.
/// </summary>
public class JackpotWin : AbstractWin {
	public JackpotWin(int jackpotWin) : base(WIN_TYPE.JACKPOT, jackpotWin) {
	}
}
