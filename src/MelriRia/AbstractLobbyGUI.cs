/*
 * Gives lobby screens a MonoBehaviour base whose interface methods do nothing by default, so a
 * subclass overrides only the updates it actually shows. The public Action fields are callbacks
 * the screen raises when the user presses its controls.
 */
using System;
using UnityEngine;

namespace MelriRia {
	public abstract class AbstractLobbyGUI : MonoBehaviour, ILobbyGUI {

		public Action<string> OnMachinePress;
		
		public Action OnOpenStore;
		
		public Action OnCollectPress;
		
		public Action OnSettingsPress;
		
		public Action OnMoreGamesPress;
		
		public virtual void setLevelProgress(int level, long progress){
		}
		
		public virtual void setLevel(int level){
		}
		
		public virtual void setCollectState(bool canCollect, string collectTimeString){
		}
		
		public virtual void setBalance(long balance){
		}
		
		public virtual void setBalanceImmediate(long balance){
		}
		
		public virtual void setBalance(long balance, float duration){
		}
		
		public virtual void shootCoinsAnimation(){
		}
		
		public virtual void setStageOpenTriggerType(StageOpenTriggerType openTriggerType){
		}
		
		/// <summary>
		/// Reads from the static GameConfig.data, which is null until a GameConfig's Awake has run.
		/// A stage name missing from the lookup throws KeyNotFoundException.
		/// </summary>
		public virtual StageConfiguration getStageConfiguration(string stageName){
			return GameConfig.data.getStageConfiguration(stageName);
		}
		
		public virtual void setStageDownloadProgress(string stageName, float progress){
		}
		
		public virtual void onStageDownloadStarted(string stageName){
		}
		
		public virtual void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString){
		}
		
		public virtual void runStageLaunchAnimationSequence(string stageName, Action onComplete){
		}
		
		public virtual void runStageLockedAnimationSequence(string stageName, Action onComplete){
		}
		
		public virtual void SetUIStatus(bool enabled){
		}
		
		public virtual void setStageDownloadStatus(string stageName, bool isDownloading){
		}
	}
}
