using System;
using UnityEngine;

namespace MelriRia {
	/// <summary>
	/// The free-coin timer. It keeps the player's next collect date and raises onCollectChange with
	/// the countdown text and the collect state once a second, so a stage opened later gets them too.
	/// </summary>
	public class CollectComponent : MonoBehaviour {
		public event Action<string, bool> onCollectChange;

		private DateTime nextCollectDate = DateTime.Now;
		private float nextReportTime;

		public void setNextCollectDate(DateTime nextCollectDate) {
			this.nextCollectDate = nextCollectDate;
			// The new state is reported on the next frame.
			nextReportTime = 0f;
		}

		public bool canCollect() {
			return nextCollectDate <= DateTime.Now;
		}

		public DateTime makeNextCollectDate() {
			return DateTime.Now.AddHours(getInitialBonusHoursInterval());
		}

		public float getInitialBonusHoursInterval() {
			return GameConfig.data.collectHoursDuration;
		}

		/// <summary>
		/// Grows with the level like the level-up reward.
		/// </summary>
		public int getCollectBonus(int level) {
			return LevelComponent.getLevelUpBonus(level);
		}

		void Update() {
			if (Time.time < nextReportTime) {
				return;
			}
			nextReportTime = Time.time + 1f;
			if (onCollectChange != null) {
				onCollectChange(getCountdownText(), canCollect());
			}
		}

		/// <summary>
		/// hh:mm:ss left, rounded up to whole seconds, so 00:00:00 shows only once collecting is
		/// possible.
		/// </summary>
		private string getCountdownText() {
			int seconds = Math.Max(0, (int)Math.Ceiling((nextCollectDate - DateTime.Now).TotalSeconds));
			return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
		}
	}
}
