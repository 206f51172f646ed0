/// <summary>
/// Holds four integer settings for flying sacks: a probability, a minimum interval between sacks,
/// and a win-amount range. The constructor sets each one from a fixed default, and callers can read
/// or overwrite any of them afterwards. The setters store values exactly as given, with no range or
/// ordering checks, so maxWinAmount can be set below minWinAmount.
/// </summary>
public class FlyingSackData
{
	private int _probabilityPercent;
	private int _minIntervalBetweenSacks;
	private int _minWinAmount;
	private int _maxWinAmount;
	/// <summary>
	/// These defaults are readonly and are copied into the backing fields only by the constructor,
	/// so changing a property later never alters them.
	/// </summary>
	private readonly int _default_probabilityPercent=120;
	private readonly int _default_minIntervalBetweenSacks=40;
	private readonly int _default_minWinAmount=10;
	private readonly int _default_maxWinAmount=20;

	public FlyingSackData ()
	{
		probability = _default_probabilityPercent;
		minIntervalBetweenSacks = _default_minIntervalBetweenSacks;
		maxWinAmount = _default_maxWinAmount;
		minWinAmount = _default_minWinAmount;
	}

	public int probability {
		get {
			return _probabilityPercent;
		}
		set {
			_probabilityPercent = value;
		}
	}

	public int minIntervalBetweenSacks {
		get {
			return _minIntervalBetweenSacks;
		}
		set {
			_minIntervalBetweenSacks = value;
		}
	}

	public int minWinAmount {
		get {
			return _minWinAmount;
		}
		set {
			_minWinAmount = value;
		}
	}

	public int maxWinAmount {
		get {
			return _maxWinAmount;
		}
		set {
			_maxWinAmount = value;
		}
	}
	

}
