using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// Splits a bonus win into the entries a bonus game reveals one by one.
	/// </summary>
	public interface IBonusResultsGenerator {
		List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator);
	}
}
