/// <summary>
/// How the spin director presents a result: at once, in auto-spin, or holding the end of the spin
/// until the lines have been shown (optionally with a pause after a losing spin).
/// </summary>
public enum DirectorDisplayBehaviour {
	NORMAL,
	AUTO_SPIN_DISPLAY,
	WAIT_FOR_LINE_DISPLAY,
	WAIT_FOR_LINE_DISPLAY_DELAY_LOSE
}
