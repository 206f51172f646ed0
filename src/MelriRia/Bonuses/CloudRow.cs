using System;
using UnityEngine;

namespace MelriRia.Bonuses {
	/// <summary>
	/// A row of clouds of the Mythology bonus. While enabled, a press on a cloud makes it the
	/// selected cloud and raises onCloudSelect.
	/// </summary>
	public class CloudRow : MonoBehaviour {
		public Color selectedColor = new Color(1f, 1f, 0.5f, 1f);

		public Action<CloudRow> onCloudSelect;

		private Cloud[] clouds;
		private Cloud selectedCloud;
		private bool isEnabled;

		void Awake() {
			clouds = GetComponentsInChildren<Cloud>();
			foreach (Cloud cloud in clouds) {
				cloud.onCloudClick += onCloudClick;
			}
		}

		private void onCloudClick(Cloud cloud) {
			if (!isEnabled) {
				return;
			}
			selectedCloud = cloud;
			if (onCloudSelect != null) {
				onCloudSelect(this);
			}
		}

		public void Enable() {
			isEnabled = true;
		}

		public void Disable() {
			isEnabled = false;
		}

		/// <summary>
		/// Tints every cloud of the row to mark it as the row to pick from.
		/// </summary>
		public void ShowSelected(bool isSelected) {
			foreach (Cloud cloud in clouds) {
				cloud.cloudSprite.color = isSelected ? selectedColor : Color.white;
			}
		}

		/// <summary>
		/// Shows the prize on the selected cloud.
		/// </summary>
		public void Display(int amount) {
			selectedCloud.Display(amount);
		}

		public Cloud GetSelectedCloud() {
			return selectedCloud;
		}

		public Cloud[] getAllClouds() {
			return clouds;
		}
	}
}
