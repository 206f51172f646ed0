/*
 * Holds the outcome of one step of a cascading spin: the symbol grid, the win amounts, the line
 * and special wins, and flags for scatter, bonus, jackpot, level-up and big-win state. It is built
 * either from a bare ResultSet or by copying a result from the spin results calculator. The spin
 * service then adjusts its fields, such as the total win, the cascade flag and whether the step
 * ends the sequence. Every property is a plain read-write wrapper over its backing field, except
 * spinResultType, which both constructors fix to CASCADE.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using Random = UnityEngine.Random;


/// <summary>
/// This is the result of a spin. "hook"
/// </summary>
public class CascadingSpinResult : ISpinResult
{
	private ResultSet _resultSet;

	private int _winAmount;
	private int _bet;
	private int _lineWinAmount;
	private int _flyingSackWinAmount;
	
	private List<LineWinData> _lineWinsList;
	private List<LineWinData> _specialWins;
	
	private string _odds_id;
	
	private bool _hasSpecailSymbols;
	private bool _hasScatter;
	private BIG_WIN_TYPE _bigWinType;
	/// <summary>
	/// Free spins awarded by this step; the spin service adds them to its own count only when
	/// hasScatter is set.
	/// </summary>
	private int _freeSpins;
	private bool _hasLevelUp;
	private int _levelUpAmount;
	
	private BonusResult _bonusResult;
	private bool _hasBonus;
	private bool _hasCascade;
	private bool _isLastInSequence;

	private bool _hasJackpot;
	private int _jackpotWin;
	
	private bool _shouldDisplayFlyingSack;
	private int _lowPayoutThreshold;
	private int _highPayoutThreshold;
	

	/// <summary>
	/// Builds a result around a grid alone; the win lists stay null and every number and flag keeps
	/// its default until set.
	/// </summary>
	public CascadingSpinResult(ResultSet resultSet) : base()
	{
		this.spinResultType = SPIN_RESULT_TYPE.CASCADE;
		this.resultSet = resultSet;
	}
	
	/// <summary>
	/// Copies the calculator's result field by field. The two win lists are assigned by reference,
	/// so this result holds the same list instances as the source. bet, odds_id and levelUpAmount
	/// are not copied and keep their defaults. hasCascade and isLastInSequence start false so the
	/// spin service can set them for this step.
	/// </summary>
	public CascadingSpinResult(ISpinResult spinResult) : base()
	{
		this.spinResultType = SPIN_RESULT_TYPE.CASCADE;
		this.resultSet = spinResult.resultSet;
		this.winAmount = spinResult.winAmount;
		this.lineWinAmount = spinResult.lineWinAmount;
		this.flyingSackWinAmount = spinResult.flyingSackWinAmount;
		this.lineWinsList = spinResult.lineWinsList;
		this.specialWins = spinResult.specialWins;
		this.hasSpecailSymbols = spinResult.hasSpecailSymbols;
		this.hasScatter = spinResult.hasScatter;
		this.bigWinType = spinResult.bigWinType;
		this.freeSpins = spinResult.freeSpins;
		this.hasLevelUp = spinResult.hasLevelUp;
		this.bonusResult = spinResult.bonusResult;
		this.hasBonus = spinResult.hasBonus;
		this.hasJackpot = spinResult.hasJackpot;
		this.jackpotWin = spinResult.jackpotWin;
		this.shouldDisplayFlyingSack = spinResult.shouldDisplayFlyingSack;
		this.hasCascade = false;
		this.isLastInSequence = false;
		this.lowPayoutThreshold = spinResult.lowPayoutThreshold;
		this.highPayoutThreshold = spinResult.highPayoutThreshold;
	}

	/* ISpinResult Properties */
	public  SPIN_RESULT_TYPE spinResultType { get; private set; }
	public  ResultSet resultSet { get { return this._resultSet; } set { this._resultSet = value; } }

	public  int winAmount { get { return this._winAmount; } set { this._winAmount = value; } }
	public  int bet { get { return this._bet; } set { this._bet = value; } }
	public  int lineWinAmount { get { return this._lineWinAmount; } set { this._lineWinAmount = value; } }
	public  int flyingSackWinAmount { get { return this._flyingSackWinAmount; } set { this._flyingSackWinAmount = value; } }

	public  List<LineWinData> lineWinsList { get { return this._lineWinsList; } set { this._lineWinsList = value; } }
	public  List<LineWinData> specialWins { get { return this._specialWins; } set { this._specialWins = value; } }

	public  string odds_id { get { return this._odds_id; } set { this._odds_id = value; } }

	public  bool hasSpecailSymbols { get { return this._hasSpecailSymbols; } set { this._hasSpecailSymbols = value; } }
	public  bool hasScatter { get { return this._hasScatter; } set { this._hasScatter = value; } }
	public  BIG_WIN_TYPE bigWinType { get { return this._bigWinType; } set { this._bigWinType = value; } }
	public  int freeSpins { get { return this._freeSpins; } set { this._freeSpins = value; } }
	public  bool hasLevelUp { get { return this._hasLevelUp; } set { this._hasLevelUp = value; } }
	public  int levelUpAmount { get { return this._levelUpAmount; } set { this._levelUpAmount = value; } }

	public  BonusResult bonusResult { get { return this._bonusResult; } set { this._bonusResult = value; } }
	public  bool hasBonus { get { return this._hasBonus; } set { this._hasBonus = value; } }
	public  bool hasCascade { get { return this._hasCascade; } set { this._hasCascade = value; } }
	public  bool isLastInSequence { get { return this._isLastInSequence; } set { this._isLastInSequence = value; } }

	public  bool hasJackpot { get { return this._hasJackpot; } set { this._hasJackpot = value; } }
	public  int jackpotWin { get { return this._jackpotWin; } set { this._jackpotWin = value; } }

	public  bool shouldDisplayFlyingSack { get { return this._shouldDisplayFlyingSack; } set { this._shouldDisplayFlyingSack = value; } }
	public  int lowPayoutThreshold { get { return this._lowPayoutThreshold; } set { this._lowPayoutThreshold = value; } }
	public  int highPayoutThreshold { get { return this._highPayoutThreshold; } set { this._highPayoutThreshold = value; } }
	
	/* New Methods */
	public void addLineWin(LineWinData lineWin)
	{
		// Appends to the list held by lineWinsList; when that list came from another result
		// through the copy constructor, the other result sees the addition too.
		this.lineWinsList.Add(lineWin);
	}

	public void addSpecialWin(LineWinData specialWin)
	{
		this.specialWins.Add(specialWin);
	}
}
