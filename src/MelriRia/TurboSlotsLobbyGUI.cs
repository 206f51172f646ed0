/*
 * Drives the lobby screen: it links tk2d widgets to the lobby callbacks of its base class and
 * passes balance, level, collect and stage-download updates on to the matching helper component or
 * machine button. Awake builds the balance and level helpers, finds or creates a persistent data
 * object for the scroll position, and registers every child machine button by its machineName.
 * Start then hooks the click and scroll events. The _machines dictionary, keyed by stage name, is
 * the shared state through which every per-stage call reaches its button. The scroll position is
 * written on each scroll and read back on the next Awake.
 */
using System;
using System.Collections.Generic;
using MelriRia.State;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace MelriRia
{
    public class TurboSlotsLobbyGUI : AbstractLobbyGUI
    {
        public tk2dUIItem openStoreButton;

        public tk2dTextMesh balanceText;
        private GUI.GUIBalanceComponent _guiBalanceComponent;

        public tk2dTextMesh levelLabel;
        public tk2dUIProgressBar levelProgress;
        public tk2dTextMesh levelProgressLabel;
        private GUI.GUILevelComponent _guiLevelComponent;
        
        public TurboSlotsLobbyCollectButton collectButton;

        public tk2dUIItem settingsButton;
        
        public tk2dUIItem comingsoonButton;

        public GameObject TurboSlotsLobbyMachineButtonsHost;
        public GameObject _machineLockedPopupPrefab;
        public GameObject _downloadFailedPopupPrefab;

        private TurboSlotsLobbyPersistentData _persistentData;

        public tk2dUIScrollableArea scrollableArea;
        /// <summary>
        /// Keyed by each button's machineName; the stage-download calls look up their button here
        /// by stage name.
        /// </summary>
        private Dictionary<string, TurboSlotsLobbyMachineButton> _machines = new Dictionary<string, TurboSlotsLobbyMachineButton>();
        
        public GameObject rightArrow;
        public GameObject leftArrow;

        void Awake()
        {
            _guiBalanceComponent = GUI.GUIBalanceComponent.Create(balanceText, gameObject);
            _guiLevelComponent = new GUI.GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

            // Looking the object up by name reuses one that already exists, so a position saved by
            // an earlier lobby instance is read back; a new object with the component is made only
            // when none is found.
            var go = GameObject.Find("LobbyPersistentData");
            if (go == null)
            {
                go = new GameObject("LobbyPersistentData");
                go.AddComponent<TurboSlotsLobbyPersistentData>();
            }
            _persistentData = go.GetComponent<TurboSlotsLobbyPersistentData>();

            var buttons = TurboSlotsLobbyMachineButtonsHost.GetComponentsInChildren<TurboSlotsLobbyMachineButton>();
            foreach (var btn in buttons)
            {
                var machineName = btn.machineName;
                // Dictionary.Add throws on a duplicate key, so each child button needs a distinct
                // machineName.
                _machines.Add(machineName, btn);
                btn.onMachinePress += name => OnMachinePress(name);
                // The stage configuration given here is what updateLockState later compares with
                // the player level.
                btn.init(_machineLockedPopupPrefab, GameConfig.data.getStageConfiguration(machineName));
            }

            // Restores the saved position without raising an event, before Start subscribes to
            // OnScroll.
            scrollableArea.SetScrollPercentWithoutEvent(_persistentData._lastScrollAreaPosition);
        }

        void Start()
        {
            openStoreButton.OnClick += onOpenStorePress;
           
            collectButton.OnCollectPress += onCollectPress;

            settingsButton.OnClick += onSettingsPress;
            comingsoonButton.OnClick += onMoreGamesPress;

            scrollableArea.OnScroll += scroll =>
            {
                _persistentData._lastScrollAreaPosition = scroll.Value;
                setScrollArrows(scroll.Value);
            };
            // Initial arrows follow the position restored in Awake.
            setScrollArrows(_persistentData._lastScrollAreaPosition);
        }

        /// <summary>
        /// Emits one particle on each arrow that still has room to scroll: at 0 only the right
        /// arrow emits, at 1 only the left arrow does, and at 0.5 both do.
        /// </summary>
        private void setScrollArrows(float value)
        {
            if(value > 0.0f )
                leftArrow.particleSystem.Emit(1);
            if(value < 1.0f )
                rightArrow.particleSystem.Emit(1);
        }

        private void onCollectPress()
        {
            OnCollectPress();
        }

        private void onSettingsPress()
        {
            OnSettingsPress();
        }

        private void onMoreGamesPress()
        {
            OnMoreGamesPress();
        }

        public override void setLevelProgress(int level, long progress)
        {
            _guiLevelComponent.setScore(progress, level);
        }

        public override void setLevel(int level)
        {
            _guiLevelComponent.setLevel(level);
            // Every registered button rechecks its required level against the new level.
            foreach (var btn in _machines.Values)
            {
                btn.updateLockState(level);
            }
        }

        public override void setCollectState(bool canCollect, String collectTimeString)
        {
            // Display sets the visuals and the text; setEnabled then turns input and the sprite's
            // opacity on or off to match.
            collectButton.Display(canCollect, collectTimeString);
            collectButton.setEnabled(canCollect);
        }

        public override void setBalance(long balance)
        {
            // Uses a fixed duration of 1f; the overload below takes the duration from the caller.
            _guiBalanceComponent.setBalance(balance, 1f);
        }

        public override void setBalanceImmediate(long balance)
        {
            _guiBalanceComponent.setImmediate(balance);
        }

        public override void setBalance(long balance, float duration)
        {
            _guiBalanceComponent.setBalance(balance, duration);
        }

        public override void shootCoinsAnimation()
        {
            // Coins fly from the collect button toward the balance text.
            Tools.ShootCoinsAt(collectButton.transform.position, balanceText.transform.position, 2.0f, 20, this);
        }

        public override void setStageDownloadProgress(string stageName, float progress)
        {
            _machines[stageName].setStageDownloadProgress(progress);
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, String resultString)
        {
            // On failure the lobby UI is switched off, and the button's completion is held back
            // until the failure popup's callback runs; on success the button is told at once.
            if (!downloadSucceeded)
            {
                SetUIStatus(false);
                var downloadFailedPopup = (GameObject)Instantiate(_downloadFailedPopupPrefab);
                downloadFailedPopup.transform.parent = transform;
                var pos = downloadFailedPopup.transform.position;
                // Moves the popup 10 units lower on z than the position it was given, as the
                // machine button also does for its locked popup.
                pos.z -= 10;
                downloadFailedPopup.transform.position = pos;
                var popup = downloadFailedPopup.GetComponent<LobbyDownloadFailedPopup>();
                popup.Show(() =>
                {
                    SetUIStatus(true);
                    _machines[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
                }
                    );


            }
            else
                _machines[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
        }

        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
        {
            // No animation runs; the callback is invoked at once.
            onComplete();

        }

        public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
        {
            
        }

        /// <summary>
        /// Starts the button's download sequence, which disables the button.
        /// </summary>
        public override void onStageDownloadStarted(string stageName)
        {
            _machines[stageName].onStageDownloadStarted();
        }

        public override void SetUIStatus(bool enabled)
        {            
        }

        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {
            // Stage names with no registered button are ignored.
            if (!_machines.ContainsKey(stageName))
                return;

            _machines[stageName].setStageDownloadStatus(isDownloading);
        }

        private void onMachineButtonPress(string machineName)
        {
            OnMachinePress(machineName);
        }

        private void onOpenStorePress()
        {
            OnOpenStore();
        }

        void Update()
        {
        }
    }
}
