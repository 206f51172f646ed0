using System;

namespace MelriRia {
	/// <summary>
	/// A bonus game whose score is decided before it starts; the game only reveals it and then
	/// calls onBonusEnd.
	/// </summary>
	public interface IPresetScoreBonus {
		bool ShouldShowInstructions { get; set; }
		void SetResourceRequestTag(string resourceRequestTag);
		void SetBonusDenominator(int lowestBonusDenominator);
		void StartBonus(int scoreAmount, Action onBonusEnd);
	}
}
