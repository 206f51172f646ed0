/*
 * Writes level progress into a progress bar, a percent label and a level label, all passed in
 * through the constructor.
 */
using UnityEngine;

namespace MelriRia.GUI {
	public class GUILevelComponent {
		
		public tk2dUIProgressBar scoreProgressBar;
		public tk2dTextMesh levelLabel;
		public tk2dTextMesh scoreLabel;
		
		public GUILevelComponent(tk2dUIProgressBar scoreProgressBar, tk2dTextMesh levelLabel, tk2dTextMesh scoreLabel){
			this.scoreProgressBar = scoreProgressBar;
			this.levelLabel = levelLabel;
			this.scoreLabel = scoreLabel;
		}
		
		public void setScore(long score, int currentLevel){
			this.scoreProgressBar.Value = (float) (score / LevelComponent.getLevelUpNeededScore(currentLevel));
			this.scoreProgressBar.useGUILayout = true;
			
			// The percentage is capped at 100 before display, so a score past the level-up mark
			// shows 100%.
			int displayPercent = (int) Mathf.Min(100, (float) (score / LevelComponent.getLevelUpNeededScore(currentLevel) * 100));
			
			this.scoreLabel.text = displayPercent.ToString() + "%";
		}
		
		public void setLevel(int level){
			this.levelLabel.text = level.ToString();
		}
	}
}
