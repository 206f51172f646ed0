/*
 * Contract with one call that takes a player and a line count, and three reads: an odds id, a list
 * of OddsData and FlyingSackData.
 */
using System.Collections.Generic;
using MelriRia;

public interface IOddsService {
	void pollOdds(IPlayer player, int lines);
	string getOddsId();
	List<OddsData> getCurrentOdds();
	FlyingSackData getSackOdds();
}
