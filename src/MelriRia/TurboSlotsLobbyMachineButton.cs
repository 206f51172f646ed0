/*
 * Shows one slot machine in the lobby as locked or unlocked and forwards presses: an unlocked
 * press calls onMachinePress with machineName, and a locked press opens a popup naming the
 * required level. init must supply the stage configuration before updateLockState or a locked
 * press uses it. The download calls disable the button and drive the attached progress component
 * until completion enables the button again.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class TurboSlotsLobbyMachineButton : MonoBehaviour
    {
        public tk2dUIItem button;
        public string machineName;
        public Action<string> onMachinePress;
        public GameObject enabledState;
        public GameObject disabledState;
        public GameObject buttonCenterPlaceholder;

        private TurboSlotsLobbyStageDownloadProgress _progress;

        private bool _isUnlocked;

        private GameObject _machineLockedPopupPrefab;
        private StageConfiguration _stageConfiguration;


        private void Awake()
        {
            button.OnClick += onButtonPress;

            // Every button starts locked until updateLockState is called.
            _isUnlocked = false;
            enabledState.SetActive(_isUnlocked);
            disabledState.SetActive(!_isUnlocked);
            _progress = gameObject.GetComponent<TurboSlotsLobbyStageDownloadProgress>();

        }

        private void onButtonPress()
        {
            if(!_isUnlocked)
                ShowMachineLockedPopup();

            // The second check reads _isUnlocked again, so a locked press only opens the popup.
            if (_isUnlocked)
            {
                onMachinePress(machineName);
            }
        }

 
        // Update is called once per frame
        void Update()
        {

        }

        public void init(GameObject machineLockedPopupPrefab, StageConfiguration stageConfiguration)
        {
            _machineLockedPopupPrefab = machineLockedPopupPrefab;
            _stageConfiguration = stageConfiguration;
        }

        public void updateLockState(int UserLevel)
        {
            // Unlocked when the required level is at most the user level: with requiredLevel 5,
            // level 5 unlocks the machine and level 4 leaves it locked.
            _isUnlocked = _stageConfiguration.requiredLevel <= UserLevel;
            enabledState.SetActive(_isUnlocked);
            disabledState.SetActive(!_isUnlocked);
        }

        private void ShowMachineLockedPopup()
        {
            // Input stays off while the popup is open; OnMachineLockedPopupClose turns it back on.
            button.enabled = false;

            GameObject machineLockedPopup = (GameObject) Instantiate(_machineLockedPopupPrefab);
            machineLockedPopup.transform.parent = transform;
            var position = buttonCenterPlaceholder.transform.position;
            position.z -= 10;
            machineLockedPopup.transform.position = position;
            var popup = machineLockedPopup.GetComponent<TurboSlotsLobbyMachineLockedPopup>();

            popup.SetText(string.Format("LEVEL {0}", _stageConfiguration.requiredLevel));
            popup.OnPopupClosed += OnMachineLockedPopupClose;
            popup.Show();
        }

        private void OnMachineLockedPopupClose()
        {
            button.enabled = true;
        }


        public void setStageDownloadProgress(float progress)
        {
            _progress.SetProgress(progress);
        }

        public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
        {
            // The button is enabled again whether or not the download succeeded.
            button.enabled = true;
            _progress.FinishDownloadSequence();
        }

        public void onStageDownloadStarted()
        {
            button.enabled = false;
            _progress.StartDownloadSequence();
        }

        public void setStageDownloadStatus(bool isDownloading)
        {
            // Only a true status starts the download sequence; false leaves the button unchanged.
            if (!isDownloading)
                return;

            onStageDownloadStarted();
        }
    }
}
