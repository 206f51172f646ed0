using System;

namespace MelriRia {
	/// <summary>
	/// The stage download failure notice pops out and back in like the machine locked popup, then
	/// runs the closed action.
	/// </summary>
	public class LobbyDownloadFailedPopup : TurboSlotsLobbyMachineLockedPopup {
		public void Show(Action onClosed) {
			OnPopupClosed = onClosed;
			Show();
		}
	}
}
