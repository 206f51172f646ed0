namespace MelriRia {
	/// <summary>
	/// Each value is its number of lines.
	/// </summary>
	public enum LineQuantity {
		ONE = 1,
		TWENTY_FIVE = 25,
		TWENTY_SEVEN = 27
	}
}
