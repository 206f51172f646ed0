namespace MelriRia {
	/// <summary>
	/// Coins, levels and message of a gift the server grants.
	/// </summary>
	public class SpecialGift {
		public int Coins { get; private set; }
		public int Levels { get; private set; }
		public string Message { get; private set; }

		public SpecialGift(int coins, int levels, string message) {
			Coins = coins;
			Levels = levels;
			Message = message;
		}
	}
}
