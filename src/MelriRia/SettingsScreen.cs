/*
 * Settings screen spawned through Create, which wires mute, paytable, support and close buttons
 * once Start runs. Mute buttons toggle the shared game setting and refresh both sprites; support
 * and paytable open other screens loaded with the same resource tag; close closes the Screen and
 * then calls the OnClose callback.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SettingsScreen : MonoBehaviour
	{
		public tk2dUIItem muteButton;
		public tk2dUIItem toggleMuteButton;
		public tk2dUIItem paytableButton;
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;
		public tk2dTextMesh versionLabel;

		/// <summary>
		/// Optional callback run after the screen closes; may be left null.
		/// </summary>
		public System.Action OnClose;

		private Screen _screen;
		private string _resourceRequestTag;

		private string device_id;

		public SettingsScreen ()
		{

		}

		/// <summary>
		/// Construct runs right after instantiation, so the tag and device id are set before any
		/// button handler reads them.
		/// </summary>
		public static SettingsScreen Create (string resourceRequestTag, string device_id, GameObject parent)
		{
			GameObject settingsResource = ResourceManager.sharedManager.LoadPrefab ("SettingsScreen", resourceRequestTag);
			GameObject spawnedSettingsObject = (GameObject)Instantiate (settingsResource);
			SettingsScreen settings = spawnedSettingsObject.GetComponent<SettingsScreen> ();
			settings.Construct (resourceRequestTag, device_id);
			spawnedSettingsObject.transform.parent = parent.transform;
			return settings;
		}

		private void Construct (string resourceRequestTag, string device_id)
		{
			this.device_id = device_id;
			this._resourceRequestTag = resourceRequestTag;
		}

		// Use this for initialization
		void Start ()
		{
			_screen = GetComponent<Screen> ();
			muteButton.OnClick += onMute;
			// Both mute buttons share one handler, so either toggles the same setting.
			toggleMuteButton.OnClick += onMute;
			supportButton.OnClick += this.OpenSupport;

			// The paytable button is optional; without it no info screen can be opened.
			if (paytableButton != null) {
				paytableButton.OnClick += this.onPaytable;
			}

			closeButton.OnClick += onClose;
			setCorrectMuteImage ();

			var version = SmartLocalization.LanguageManager.Instance.GetTextValue ("Version");
			// Shows the localised "Version" text followed by the configured app version.
			versionLabel.text = version + " " + GameConfig.data.APP_VERSION;
		}

		void onMute ()
		{
			GameSettingsManager.sharedManager ().toggleMute ();
			setCorrectMuteImage ();
		}

		void setCorrectMuteImage ()
		{
			var soundButtonSprite = muteButton.GetComponentInChildren<tk2dSprite> ();
			var soundButtonOverlayMuteSprite = toggleMuteButton.GetComponentInChildren<tk2dSprite> ();

			if (GameSettingsManager.sharedManager ().getMuteSetting ()) {
				soundButtonSprite.spriteId = soundButtonSprite.GetSpriteIdByName ("sound-off-button");
				// The overlay id is looked up through the sound button's sprite, so both sprites
				// must share one sprite collection.
				soundButtonOverlayMuteSprite.spriteId = soundButtonSprite.GetSpriteIdByName ("button-off");
			} else {
				soundButtonSprite.spriteId = soundButtonSprite.GetSpriteIdByName ("sound-on-button");
				soundButtonOverlayMuteSprite.spriteId = soundButtonSprite.GetSpriteIdByName ("button-on");
			}
		}

		void OpenSupport ()
		{
			GameObject supportPrefab = ResourceManager.sharedManager.LoadPrefab ("ContactUs", this._resourceRequestTag);
			GameObject spawnedSupportObject = (GameObject)MonoBehaviour.Instantiate (supportPrefab);
			var support = spawnedSupportObject.GetComponent<ContactUsScreen> ();
			support.resourceTag = this._resourceRequestTag;
			// The support form receives the device id given to Create.
			support.setSupportFormData (this.device_id);

			AnalyticsManager.sharedManager ().logEvent ("Opened Contact Us");
		}

		void onPaytable ()
		{
			GameObject infoScreenPrefab = ResourceManager.sharedManager.LoadPrefab ("InfoScreen", this._resourceRequestTag);
			UnityEngine.Object.Instantiate (infoScreenPrefab);

			AnalyticsManager.sharedManager ().logEvent ("Info Pressed");
		}

		void onClose ()
		{
			// The Screen is closed before OnClose runs.
			_screen.Close ();
			if (OnClose != null) {
				OnClose();
			}
		}

		// Update is called once per frame
		void Update ()
		{
	
		}
	}
}
