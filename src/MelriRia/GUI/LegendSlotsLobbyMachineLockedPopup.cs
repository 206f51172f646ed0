using System;

namespace MelriRia.GUI {
	/// <summary>
	/// The Legend Slots lobby's machine locked popup is the Turbo Slots one, shown with its closed
	/// action.
	/// </summary>
	public class LegendSlotsLobbyMachineLockedPopup : TurboSlotsLobbyMachineLockedPopup {
		public void Show(Action onClosed) {
			OnPopupClosed = onClosed;
			Show();
		}
	}
}
