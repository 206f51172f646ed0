/*
 * Runs one machine's panel in the lobby. A button press is forwarded to OnMachineButtonPress
 * unless MachineLocked is set, in which case a popup naming the required level is spawned. Init
 * must run before that popup or the level check, because it supplies the popup prefab and the
 * required level. The lowercase delegate methods let outside code drive the download indicator and
 * the launch animation. They disable the button while either runs and record the current phase in
 * _state.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.GUI
{
	public class LegendSlotsLobbyMachinePanel : MonoBehaviour
	{
		public GameObject _backPanel;
		public LobbyMachineButton _machineButton;
		public tk2dSprite _machineTitleText;
		public float _scrollAreaFocusPosition;

		private GameObject _machineLockedPopupPrefab;
		private StageConfiguration _stageConfiguration;
		private LegendSlotsLobbyStageDownloadProgress _stageDownloadProgress;
		private State _state;

		private bool _machineLocked = false;

		private int _requiredLevel;

		public bool MachineLocked
		{
			get { return this._machineLocked; }
			set { this._machineLocked = value; }
		}

		public string MachineName { get { return _machineButton.machineName; } }
		public int RequiredLevel
		{
			get { return _requiredLevel; }
			private set { _requiredLevel = value; }
		}

		public System.Action<string> OnMachineButtonPress;
		void Awake()
		{
			// Subscribing in Awake routes every press through OnMachinePress, where the locked
			// check happens.
			_machineButton.onMachinePress += (name) => {this.OnMachinePress(name);};

			// The download delegate methods below use this directly, so the component must sit on
			// the same GameObject.
			_stageDownloadProgress = this.GetComponent<LegendSlotsLobbyStageDownloadProgress>();
		}

		// Use this for initialization
		void Start() {}

		// Update is called once per frame
		void Update() {}

		public void Init(GameObject machineLockedPopupPrefab, StageConfiguration stageConfiguration)
		{
			_machineLockedPopupPrefab = machineLockedPopupPrefab;
			_stageConfiguration = stageConfiguration;
			// An int copy taken once, so RequiredLevel keeps this value even if the configuration
			// object changes later.
			RequiredLevel = _stageConfiguration.requiredLevel;
		}

		public void SetLevelMarkerRange(int minLevel, int maxLevel)
		{
			LegendSlotsLobbyLevelMarker marker =
				this.GetComponent<LegendSlotsLobbyLevelMarker>();
			// The level marker is optional; without one, these calls do nothing.
			if (marker != null) {
				marker.SetRange(minLevel, maxLevel);
			}
		}

		public void UpdateLevelMarker(int level)
		{
			LegendSlotsLobbyLevelMarker marker =
				this.GetComponent<LegendSlotsLobbyLevelMarker>();
			if (marker != null) {
				marker.SetLevel(level);
			}

			// This only greys the panel out. For example, with RequiredLevel 10 and level 7, the
			// button sprite becomes grey at half alpha and the title becomes opaque grey. Nothing
			// here restores full colour, and whether presses are blocked depends on MachineLocked
			// instead.
			if (level < RequiredLevel) {
				SpriteRenderer buttonSpriteRenderer =
					_machineButton.GetComponent<SpriteRenderer>();
				Color desaturatedColor = new Color(0.67f, 0.67f, 0.67f, 0.5f);
				buttonSpriteRenderer.color = desaturatedColor;

				Color desaturatedTextColor = new Color(0.67f, 0.67f, 0.67f, 1.0f);
				_machineTitleText.color = desaturatedTextColor;
			}
		}

		private void OnMachinePress(string machineName)
		{
			if (this.MachineLocked) {
				ShowMachineLockedPopup();
			}
			else {
				if (this.OnMachineButtonPress != null) {
					this.OnMachineButtonPress(machineName);
				}
			}
		}

		#region Stage Launch Animation

		/// <summary>
		/// Polls once per frame until the given layer's current state matches stateName. There is
		/// no timeout, so a state that is never entered keeps the caller waiting.
		/// </summary>
		private IEnumerator WaitForAnimatorState(Animator animator, int layerIndex, string stateName)
		{
			while (!animator.GetCurrentAnimatorStateInfo(layerIndex).IsName(stateName)) {
				yield return null;
			}
		}

		private IEnumerator LaunchStageCoroutine(string machineName, System.Action onComplete)
		{
			// Play close animation on icon.
			Animator iconAnimator = _machineButton.GetComponent<Animator>();
			iconAnimator.SetTrigger("CloseIconTrigger");
			// Waiting for the closing state to begin and then for the return to Idle means the
			// icon is disabled only after its close animation has played.
			yield return this.StartCoroutine(WaitForAnimatorState(iconAnimator, 0, "ClosingIcon"));
			yield return this.StartCoroutine(WaitForAnimatorState(iconAnimator, 0, "Idle"));

			// Disable the icon.
			_machineButton.gameObject.SetActive(false);

			// Play close animation on stage.
			Animator gateAnimator = this._backPanel.GetComponent<Animator>();
			gateAnimator.SetTrigger("CloseGateTrigger");
			// The gate states are read on animator layer 1, while the icon's states use layer 0.
			yield return this.StartCoroutine(WaitForAnimatorState(gateAnimator, 1, "ClosingGate"));
			yield return this.StartCoroutine(WaitForAnimatorState(gateAnimator, 1, "GateClosed"));

			if (onComplete != null) {
				onComplete();
			}
		}

		#endregion

		public void SetButtonState(bool enabled)
		{
			_machineButton.button.enabled = enabled;
		}

		private void ShowMachineLockedPopup()
		{
			this.SetButtonState(false);

			// The popup is parented under the panel and placed 5 units lower on z than the panel.
			GameObject popup = (GameObject)Instantiate(_machineLockedPopupPrefab);
			popup.transform.parent = transform;

			Vector3 position = transform.position;
			position.z -= 5;
			popup.transform.position = position;

			LegendSlotsLobbyMachineLockedPopup script =
				popup.GetComponent<LegendSlotsLobbyMachineLockedPopup>();
			script.SetText(string.Format("LEVEL {0} REQUIRED TO PLAY", RequiredLevel));

			// The button stays disabled while the popup is up. Show's callback destroys the popup,
			// returns the state to idle and re-enables the button.
			script.Show(() => {
				Destroy(popup);
				_state = State.stateIdle;
				this.SetButtonState(true);
			});
		}

		#region Delegate Implementations
		public void setStageDownloadProgress(float progress) {
			_stageDownloadProgress.SetProgress(progress);
		}

		/// <summary>
		/// Both arguments are ignored: success and failure alike return the panel to idle with the
		/// button enabled and the indicator hidden.
		/// </summary>
		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString) {
			_state = State.stateIdle;
			this.SetButtonState(true);
			_stageDownloadProgress.FinishDownloadSequence();
		}

		public void onStageDownloadStarted() {
			_state = State.stateDownloading;
			this.SetButtonState(false);
			_stageDownloadProgress.StartDownloadSequence();
		}

		public void runStageLaunchAnimationSequence(System.Action onComplete) {
			_state = State.stateLaunching;
			this.SetButtonState(false);
			// The button stays disabled after launch, and onComplete runs only once the gate
			// reaches GateClosed.
			StartCoroutine(this.LaunchStageCoroutine(this.MachineName, onComplete));
		}

		public void runStageLockedAnimationSequence(System.Action onComplete) {
			// NoOp.
		}

		/// <summary>
		/// Only true has an effect; false leaves a running download sequence as it is.
		/// </summary>
		public void setStageDownloadStatus(bool isDownloading) {
			if (isDownloading) {
				this.onStageDownloadStarted();
			}
		}
		#endregion

		private enum State {
			stateIdle = 0,
			stateAnimating,
			stateDownloading,
			stateLaunching,
		}
	}
}
