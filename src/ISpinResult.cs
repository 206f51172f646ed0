/*
 * Every member is a getter, so the director, animators and machine read one spin's outcome without
 * changing it.
 */
using System.Collections.Generic;

/// <summary>
/// The outcome of one spin as the director, animators and machine read it.
/// </summary>
public interface ISpinResult {
	SPIN_RESULT_TYPE spinResultType { get; }
	/// <summary>
	/// ClassicSpinAnimator loads resultSet.visualSymbolsArray onto the reels before it scrolls
	/// them.
	/// </summary>
	MelriRia.ResultSet resultSet { get; }
	int bet { get; }
	int winAmount { get; }
	int lineWinAmount { get; }
	int flyingSackWinAmount { get; }
	List<LineWinData> lineWinsList { get; }
	List<LineWinData> specialWins { get; }
	string odds_id { get; }
	bool hasSpecailSymbols { get; }
	bool hasScatter { get; }
	BIG_WIN_TYPE bigWinType { get; }
	int freeSpins { get; }
	bool hasLevelUp { get; }
	int levelUpAmount { get; }
	BonusResult bonusResult { get; }
	bool hasBonus { get; }
	bool hasJackpot { get; }
	int jackpotWin { get; }
	bool shouldDisplayFlyingSack { get; }
	int lowPayoutThreshold { get; }
	int highPayoutThreshold { get; }
}
