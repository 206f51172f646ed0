namespace MelriRia {
	/// <summary>
	/// A coin store pack: its product tag, price, coins and free coins; the player is credited both.
	/// </summary>
	public class CoinPackData {
		public string coinPackTag;
		public double dollars;
		public int coins;
		public int freeCoins;

		public CoinPackData(string coinPackTag, double dollars, int coins, int freeCoins) {
			this.coinPackTag = coinPackTag;
			this.dollars = dollars;
			this.coins = coins;
			this.freeCoins = freeCoins;
		}

		public long totalCoins {
			get {
				return (long)coins + freeCoins;
			}
		}
	}
}
