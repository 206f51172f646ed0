namespace MelriRia.Bonuses
{
	public class TreasureData
	{
		public TreasureType type { get; private set; }
		public int winAmount { get; private set; }

		/// <summary>
		/// Stores both values unchecked; the private setters make them read-only outside this
		/// class.
		/// </summary>
		public TreasureData(int winAmount, TreasureType type)
		{
			this.type = type;
			this.winAmount = winAmount;
		}
	}
}
