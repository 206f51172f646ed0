/// <summary>
/// The amount of a level-up is the coin reward for the new level.
/// </summary>
public class LevelUp : AbstractWin {
	public LevelUp(int levelUpAmount) : base(WIN_TYPE.LEVEL_UP, levelUpAmount) {
	}
}
