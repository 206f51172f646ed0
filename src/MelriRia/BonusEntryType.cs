namespace MelriRia {
	/// <summary>
	/// A prize value entry, or a marker entry whose value is an enum.
	/// </summary>
	public enum BonusEntryType {
		DecimalValue,
		EnumValue
	}
}
