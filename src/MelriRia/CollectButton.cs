namespace MelriRia {
	/// <summary>
	/// The collect button of the lobby and machine GUIs is the Turbo Slots lobby's collect button.
	/// </summary>
	public class CollectButton : TurboSlotsLobbyCollectButton {
	}
}
