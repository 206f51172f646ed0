using System;
using UnityEngine;

namespace MelriRia {
	/// <summary>
	/// Base of the bonus mini-games. The machine sets the instructions flag, the tag to load the
	/// game's resources with and the lowest prize step, then starts the game with its score.
	/// </summary>
	public abstract class AbstractPresetScoreBonus : MonoBehaviour, IPresetScoreBonus {
		protected string resourceRequestTag;
		protected int LOWEST_BONUS_DENOMINATOR = 25;

		public bool ShouldShowInstructions { get; set; }

		public void SetResourceRequestTag(string resourceRequestTag) {
			this.resourceRequestTag = resourceRequestTag;
		}

		public void SetBonusDenominator(int lowestBonusDenominator) {
			LOWEST_BONUS_DENOMINATOR = lowestBonusDenominator;
		}

		public abstract void StartBonus(int scoreAmount, Action onBonusEnd);

		/// <summary>
		/// The bounds of every renderer of the object and its children together; an object without
		/// renderers gives empty bounds at its position.
		/// </summary>
		protected Bounds GetGameObjectBounds(GameObject target) {
			Renderer[] renderers = target.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0) {
				return new Bounds(target.transform.position, Vector3.zero);
			}
			Vector3 min = renderers[0].bounds.min;
			Vector3 max = renderers[0].bounds.max;
			foreach (Renderer renderer in renderers) {
				Bounds bounds = renderer.bounds;
				min = new Vector3(Mathf.Min(min.x, bounds.min.x), Mathf.Min(min.y, bounds.min.y), Mathf.Min(min.z, bounds.min.z));
				max = new Vector3(Mathf.Max(max.x, bounds.max.x), Mathf.Max(max.y, bounds.max.y), Mathf.Max(max.z, bounds.max.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}
