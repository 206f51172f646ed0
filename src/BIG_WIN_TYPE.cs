/// <summary>
/// NONE must stay 0: results that never set the type read as no big win.
/// </summary>
public enum BIG_WIN_TYPE {
	NONE = 0,
	BIG_WIN,
	MEGA_WIN
}
