/// <summary>
/// The amount is the coins the bonus pays (score x multiplier x bet); the score is what the bonus
/// game reveals. The multiplier is already part of bonusWin.
/// </summary>
public class BonusWin : AbstractWin {
	private readonly int bonusScore;

	public BonusWin(int bonusWin, int bonusScore, int bonusMultiplier) : base(WIN_TYPE.BONUS, bonusWin) {
		this.bonusScore = bonusScore;
	}

	public int getBonusScore() {
		return bonusScore;
	}
}
