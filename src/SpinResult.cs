// Result of the spin
// Used to encapsulate the result from the server before and after processing it
using System.Collections.Generic;

/// <summary>
/// Mutable holder for one spin's outcome. It wraps the given result set and carries win amounts,
/// win lists and feature flags that other code fills in through the public setters.
/// </summary>
public class SpinResult : ISpinResult
{
	SPIN_RESULT_TYPE _spinResultType;
	MelriRia.ResultSet _resultSet;
	int _bet;
	int _winAmount;
	int _lineWinAmount;
	int _flyingSackWinAmount;
	/// <summary>
	/// Both lists are created empty in the constructor, so a new result returns no null list unless
	/// a caller assigns null through the public setters.
	/// </summary>
	List<LineWinData> _lineWinsList;
	List<LineWinData> _specialWins;

	string _odds_id;
	bool _hasSpecailSymbols;
	bool _hasScatter;
	BIG_WIN_TYPE _bigWinType;
	int _freeSpins;
    bool _hasLevelUp;
    int _levelUpAmount;
	BonusResult _bonusResult;
	bool _hasBonus;
	bool _hasJackpot;
	int _jackpotWin;
    bool _shouldDisplayFlyingSack;

    /// <summary>
    /// These values are only stored: nothing in this class compares winAmount against them or
    /// derives bigWinType from them.
    /// </summary>
    int _lowPayoutThreshold;
    int _highPayoutThreshold;

	/// <summary>
	/// Sets every flag to false, every amount to zero, bonusResult to null and both lists to empty.
	/// It leaves bet, odds_id, shouldDisplayFlyingSack and the two thresholds alone, so until set
	/// they read as 0, null or false.
	/// </summary>
	public SpinResult(MelriRia.ResultSet resultSet)
	{
		this.resultSet = resultSet;
		spinResultType = SPIN_RESULT_TYPE.SINGLE;
		lineWinsList = new List<LineWinData>();
		specialWins = new List<LineWinData>();
		winAmount = 0;
		lineWinAmount = 0;
		flyingSackWinAmount = 0;
		hasSpecailSymbols = false;
		hasScatter = false;
		bigWinType = BIG_WIN_TYPE.NONE;
		freeSpins = 0;
        hasLevelUp = false;
        levelUpAmount = 0;
		bonusResult = null;
		hasBonus = false;
		hasJackpot = false;
		jackpotWin = 0;
	}

	#region Getters and Setters
	/// <summary>
	/// The setter is private and only the constructor assigns it, so every instance reports SINGLE.
	/// </summary>
	public SPIN_RESULT_TYPE spinResultType
	{
		get{ return _spinResultType; }
		private set{ _spinResultType = value; }
	}

	public MelriRia.ResultSet resultSet
	{
		get{ return _resultSet; }
		set{ _resultSet = value; }
	}

	public int bet
	{
		get{ return _bet; }
		set{ _bet = value; }
	}

	/// <summary>
	/// winAmount, lineWinAmount and flyingSackWinAmount are independent fields; none is computed
	/// from the others here, so keeping them consistent is up to the caller.
	/// </summary>
	public int winAmount
	{
		get{ return _winAmount; }
		set{ _winAmount = value; }
	}

	public int lineWinAmount
	{
		get{ return _lineWinAmount; }
		set{ _lineWinAmount = value; }
	}

	public int flyingSackWinAmount
	{
		get { return _flyingSackWinAmount; }
		set { _flyingSackWinAmount = value; }
	}

	public List<LineWinData> lineWinsList
	{
		get{ return _lineWinsList; }
		set{ _lineWinsList = value; }
	}

	public List<LineWinData> specialWins
	{
		get{ return _specialWins; }
		set{ _specialWins = value; }
	}

	public string odds_id
	{
		get{ return _odds_id; }
		set{ _odds_id = value; }
	}

	public bool hasSpecailSymbols
	{
		get{ return _hasSpecailSymbols; }
		set{ _hasSpecailSymbols = value; }
	}

	public bool hasScatter
	{
		get{ return _hasScatter; }
		set{ _hasScatter = value; }
	}

	public BIG_WIN_TYPE bigWinType
	{
		get{ return _bigWinType; }
		set{ _bigWinType = value; }
	}

	public int freeSpins
	{
		get{ return _freeSpins; }
		set{ _freeSpins = value; }
	}

    public bool hasLevelUp
    {
        get { return _hasLevelUp; }
        set { _hasLevelUp = value; }
    }

    public int levelUpAmount
    {
        get { return _levelUpAmount; }
        set { _levelUpAmount = value; }
    }

	public BonusResult bonusResult
	{
		get { return _bonusResult; }
		set { _bonusResult = value; }
	}

	public bool hasBonus
	{
		get{ return _hasBonus; }
		set{ _hasBonus = value; }
	}

	public bool hasJackpot
	{
		get{ return _hasJackpot; }
		set{ _hasJackpot = value; }
	}

	public int jackpotWin
	{
		get{ return _jackpotWin; }
		set{ _jackpotWin = value; }
	}

    public bool shouldDisplayFlyingSack
    {
        get { return _shouldDisplayFlyingSack; }
        set { _shouldDisplayFlyingSack = value; }
    }

    public int lowPayoutThreshold
    {
        get { return _lowPayoutThreshold; }
        set { _lowPayoutThreshold = value; }
    }

    public int highPayoutThreshold
    {
        get { return _highPayoutThreshold; }
        set { _highPayoutThreshold = value; }
    }
	#endregion

	#region Methods

	/// <summary>
	/// Appends without a duplicate check and leaves winAmount and lineWinAmount untouched, so
	/// totals need updating separately; it throws NullReferenceException if lineWinsList was set to
	/// null.
	/// </summary>
	public void addLineWin(LineWinData lineWin)
	{
		lineWinsList.Add(lineWin);
	}

	/// <summary>
	/// Follows the same rules as addLineWin, but stores the entry in specialWins, kept apart from
	/// the line wins.
	/// </summary>
	public void addSpecialWin(LineWinData specialWin)
	{
		specialWins.Add(specialWin);
	}
	#endregion
}
