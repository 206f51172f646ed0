using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// Draws the bonus score from the fixed options of the machine's FixedOptionBonusType instead of
	/// BonusScoreGenerator's range.
	/// </summary>
	public class FixedOptionBonusScoreGenerator {
		private static readonly Dictionary<FixedOptionBonusType, int[]> OPTIONS = new Dictionary<FixedOptionBonusType, int[]>() {
			{ FixedOptionBonusType.CARDS, new int[] { 25, 50, 75, 125 } }
		};

		private readonly int[] options;

		public FixedOptionBonusScoreGenerator(FixedOptionBonusType bonusType) {
			options = OPTIONS[bonusType];
		}

		public int GenerateBonusScore() {
			return options[UnityEngine.Random.Range(0, options.Length)];
		}
	}
}
