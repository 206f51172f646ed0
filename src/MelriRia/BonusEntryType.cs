namespace MelriRia {
	/// <summary>
	/// A prize value entry (the generators write DecimalValue; IntValue and RawValue are other
	/// names of it) or a marker entry whose value is an enum.
	/// </summary>
	public enum BonusEntryType {
		DecimalValue,
		EnumValue,
		IntValue = DecimalValue,
		RawValue = DecimalValue
	}
}
