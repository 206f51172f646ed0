using System;
using UnityEngine;

namespace MelriRia.Bonuses {
	/// <summary>
	/// A cloud of the Mythology bonus: a press on it raises onCloudClick; Display writes its prize.
	/// </summary>
	[RequireComponent(typeof(tk2dUIItem))]
	public class Cloud : MonoBehaviour {
		public tk2dSprite cloudSprite;
		public tk2dTextMesh prizeText;

		public Action<Cloud> onCloudClick;

		void Awake() {
			GetComponent<tk2dUIItem>().OnClick += onClick;
		}

		private void onClick() {
			if (onCloudClick != null) {
				onCloudClick(this);
			}
		}

		public void Display(int amount) {
			prizeText.text = Tools.getNumericFormatString(amount);
		}
	}
}
