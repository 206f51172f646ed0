/// <summary>
/// Keeps the type and amount of a win event.
/// </summary>
public abstract class AbstractWin : IWin {
	private readonly WIN_TYPE winType;
	private readonly long winAmount;

	protected AbstractWin(WIN_TYPE winType, long winAmount) {
		this.winType = winType;
		this.winAmount = winAmount;
	}

	public WIN_TYPE getWinType() {
		return winType;
	}

	public long getWinAmount() {
		return winAmount;
	}
}
