namespace MelriRia {
	/// <summary>
	/// Reel layouts, rows x reels. MachineSettings names them by their short names and the line
	/// and pay tables by the TABLE_ names, so each short name is an alias of the same value.
	/// </summary>
	public enum MachineTableType {
		TABLE_3X5,
		TABLE_4X5,
		TABLE_3X3,
		TABLE_1X3,
		TABLE_4X4X4X3X2,
		FIVE = TABLE_3X5,
		FIVE_TALL = TABLE_4X5,
		THREE = TABLE_3X3,
		THREE_WILDS = TABLE_1X3,
		FIVE_STEPPED = TABLE_4X4X4X3X2
	}
}
