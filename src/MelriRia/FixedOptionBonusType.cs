namespace MelriRia {
	/// <summary>
	/// The fixed set of bonus scores a machine draws from: CARDS is the four card prizes of the
	/// card bonus games.
	/// </summary>
	public enum FixedOptionBonusType {
		CARDS
	}
}
