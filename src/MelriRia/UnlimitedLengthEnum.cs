namespace MelriRia {
	/// <summary>
	/// AGAIN must stay 0: the bonus games test the entry value against 0.
	/// </summary>
	public enum UnlimitedLengthEnum {
		AGAIN = 0
	}
}
