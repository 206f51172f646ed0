namespace MelriRia {
	/// <summary>
	/// NORMAL must stay 0: MachineView treats default(MachineType) as NORMAL.
	/// </summary>
	public enum MachineType {
		NORMAL = 0,
		CLASSIC,
		CASCADE,
		CLASSIC_CASCADE
	}
}
