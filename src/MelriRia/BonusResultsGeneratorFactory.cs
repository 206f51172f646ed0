/*
 * Maps each BonusResultsGeneratorType value to a new instance of the matching
 * IBonusResultsGenerator implementation, creating a fresh generator on every call.
 */
namespace MelriRia
{
	public static class BonusResultsGeneratorFactory
	{		

		#region Nested type: BonusResultsGeneratorFactory
		public enum BonusResultsGeneratorType { LimitedLength, LimitedLengthWithLevels, LimitedLengthWithCompletionReward, UnlimitedLengthWithInventory };
		/// <summary>
		/// A value outside the four enum members, for example a cast integer, matches no case and
		/// returns null.
		/// </summary>
		public static IBonusResultsGenerator GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType generatorType) {
			IBonusResultsGenerator generator = null;
			switch (generatorType) {
			case BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength:
				generator = new LimitedLengthBonusResultsGenerator();
				break;
			case BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithLevels:
				generator = new LimitedLengthWithLevelsBonusResultsGenerator();
				break;
			case BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithCompletionReward:
				generator = new LimitedLengthBonusResultsGeneratorWithCompletionReward();
				break;
			case BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory:
				generator = new UnlimitedLengthWithInventoryBonusResultsGenerator();
				break;
			}
			return generator;
		}
		#endregion
	}
}
