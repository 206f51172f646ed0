using System;
using UnityEngine;

namespace MelriRia {
	/// <summary>
	/// The out-of-coins popup: buy closes it and raises onBuyPressed, close just closes it.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class NoMoreCoinsScreen : MonoBehaviour {
		public tk2dUIItem buyButton;
		public tk2dUIItem closeButton;

		public Action onBuyPressed;

		private Screen screen;

		void Start() {
			screen = GetComponent<Screen>();
			buyButton.OnClick += onBuy;
			closeButton.OnClick += onClose;
		}

		private void onBuy() {
			screen.Close(() => {
				if (onBuyPressed != null) {
					onBuyPressed();
				}
			});
		}

		private void onClose() {
			screen.Close();
		}
	}
}
