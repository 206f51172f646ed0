using UnityEngine;

namespace MelriRia.GUI {
	/// <summary>
	/// Shows how far the player's level has come through a machine panel's level range.
	/// </summary>
	public class LegendSlotsLobbyLevelMarker : MonoBehaviour {
		public tk2dUIProgressBar progressBar;
		public tk2dTextMesh levelText;

		private int _minLevel;
		private int _maxLevel;

		public void SetRange(int minLevel, int maxLevel) {
			_minLevel = minLevel;
			_maxLevel = maxLevel;
		}

		public void SetLevel(int level) {
			float range = Mathf.Max(1f, _maxLevel - _minLevel);
			progressBar.Value = Mathf.Clamp((level - _minLevel) / range, 0f, 1f);
			levelText.text = level.ToString();
		}
	}
}
