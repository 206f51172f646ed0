/// <summary>
/// Passes WIN_TYPE.BIG_WIN and the amount to AbstractWin, and also keeps a BIG_WIN_TYPE that is set
/// once in the constructor and returned by getBigWinType.
/// </summary>
public class BigWin : AbstractWin {
	private readonly BIG_WIN_TYPE bigWinType;

	public BigWin(int winAmount, BIG_WIN_TYPE bigWinType) : base(WIN_TYPE.BIG_WIN, winAmount) {
		this.bigWinType = bigWinType;
	}

	public BIG_WIN_TYPE getBigWinType() {
		return bigWinType;
	}
}
