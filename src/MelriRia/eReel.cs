namespace MelriRia {
	/// <summary>
	/// Reel indices from 0; All stands for every reel.
	/// </summary>
	public enum eReel {
		All = -1,
		REEL_1 = 0,
		REEL_2,
		REEL_3,
		REEL_4,
		REEL_5
	}
}
