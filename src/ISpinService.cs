/*
 * Contract for spins: a settable score factor, a player to set, a ResultSet sized by columns and
 * rows, a spin from bet and lines, and queries on follow-up and free spins.
 */
using MelriRia;

public interface ISpinService {
	int lineNumberScoreFactor { get; set; }
	void setPlayer(IPlayer player);
	ResultSet getResultSet(int columns, int rows);
	ISpinResult spin(int bet, int lines);
	bool hasFollowUpSpin();
	bool isFollowUpSpinScatter();
	int getCurrentFreeSpins();
}
