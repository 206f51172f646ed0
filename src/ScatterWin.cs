/// <summary>
/// The amount of a scatter win is the number of free spins won.
/// </summary>
public class ScatterWin : AbstractWin {
	public ScatterWin(int freeSpins) : base(WIN_TYPE.SCATTER, freeSpins) {
	}
}
