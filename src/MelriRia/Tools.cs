/*
 * Static helpers for number formatting, button text and enabled looks, PlayerPrefs storage of long
 * values, and a coin-flight effect. ShootCoinsAt splits a duration into launch delays and a flight
 * time, and _shootCoinsAt then spawns each coin, which _shootCoinAt tweens from start to end,
 * playing a sound and destroying it on arrival.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class Tools
	{
		public const string k_coinToShootAtBalanceName = "Prefabs/coin_to_shoot_at_balance_object";

		/// <summary>
		/// "N0" adds group separators and no decimals using the current culture, so 1234567 shows
		/// as 1,234,567 under an English culture.
		/// </summary>
		public static String getNumericFormatString (long value)
		{
			return value.ToString("N0");
		}

		public static String getNumericFormatString (int value)
		{
			return value.ToString("N0");
		}

		/// <summary>
		/// For floats the value is rounded to a whole number first.
		/// </summary>
		public static String getNumericFormatString (float value)
		{
			return value.ToString("N0");
		}
		public static void changeText (tk2dUIItem button, string newEnglishText)
		{
			if (button == null) {
				return;
			}
			// A LocalisedText child is preferred so the new text is translated and rescaled;
			// otherwise the first tk2dTextMesh gets it verbatim.
			var localisedText = button.GetComponentInChildren<LocalisedText>();
			if (localisedText != null) {
				localisedText.SetText(newEnglishText);
			} else {
				var textlabel = button.GetComponentInChildren<tk2dTextMesh>();
				if (textlabel != null) {
					textlabel.text = newEnglishText;
				}
			}
		}

		public static void openUrl (string url)
		{
			Debug.Log ("Opened url: " + url);
			if (!string.IsNullOrEmpty (url)) {
				Application.OpenURL (url);
			}
		}

		public static void showAsDisabled (tk2dUIItem targetButton, string disabledSpriteName)
		{
			if(targetButton == null) {
				return;
			}
			var textMeshList = targetButton.GetComponentsInChildren<tk2dTextMesh> ();
			// A null sprite name keeps the current sprite.
			if (disabledSpriteName != null) {
				replaceSprite (targetButton, disabledSpriteName);
			}
			foreach (var textMesh in textMeshList) {
				Color temp = textMesh.color;
				// Half alpha keeps the label's colour but dims it; enableButton restores alpha to
				// 1.
				temp.a = 0.5f;
				textMesh.color = temp;
			}
		}

		public static void disableButton (tk2dUIItem targetButton, string disabledSpriteName = null)
		{
			if(targetButton == null) {
				return;;
			}
			targetButton.enabled = false;

			showAsDisabled (targetButton, disabledSpriteName);
		}

		public static bool IS_IPad ()
		{
			return false;
		}

		public static string getPlatformName ()
		{
			string platform = Application.platform.ToString ();
			
			platform = "Android";

			return platform;
		}

		/// <summary>
		/// Like showAsDisabled, the sprite is replaced only when a name is given, and that name must be valid.
		/// </summary>
		public static void enableButton (tk2dUIItem targetButton, string enabledSpriteName = null)
		{
			if(targetButton == null) {
				return;
			}
			targetButton.enabled = true;
			var textMeshList = targetButton.GetComponentsInChildren<tk2dTextMesh> ();
			if (enabledSpriteName != null) replaceSprite (targetButton, enabledSpriteName);
			foreach (var textMesh in textMeshList) {
				Color temp = textMesh.color;
				temp.a = 1f;
				textMesh.color = temp;
			}
		}

		/// <summary>
		/// Only the first tk2dSprite found under the target changes; with none, nothing happens.
		/// </summary>
		public static void replaceSprite (tk2dUIItem target, string spriteName)
		{
			if (target == null) {
				return;
			}
			var sprite = target.GetComponentInChildren<tk2dSprite> ();
			if (sprite) {
				sprite.spriteId = sprite.GetSpriteIdByName (spriteName);
			}
		}

		public static void ShootCoinsAt (Vector3 from, Vector3 to, float duration, int numberOfCoins, MonoBehaviour target)
		{
			// Worked example: duration 2 and 10 coins give a 0.2 flight time, 1.8 seconds of
			// launches and 0.18 between coins.
			float flightTime = 0.1f * duration;
			float launchesDuration = duration - flightTime;
			// With zero coins the float division yields infinity, but the spawn loop then runs no
			// times.
			float delayBetweenCoins = launchesDuration / numberOfCoins;

			ShootingCoinsData data = new ShootingCoinsData ();
			data.delayBetweenCoins = delayBetweenCoins;
			data.duration = launchesDuration;
			data.numberOfCoins = numberOfCoins;
			data.shootFrom = from;
			data.shootTo = to;
			data.flightTime = flightTime;

			_shootCoinsAt(data);
		}

		/// <summary>
		/// Plain holder for the values ShootCoinsAt computes.
		/// </summary>
		private class ShootingCoinsData
		{
			private int _numberOfCoins;
			private float _delayBetweenCoins;
			private float _duration;
			private Vector3 _shootFrom;
			private Vector3 _shootTo;
			private float _flightTime;

			public ShootingCoinsData ()
			{
			}

			public int numberOfCoins {
				get {
					return _numberOfCoins;
				}
				set {
					_numberOfCoins = value;
				}
			}

			public float delayBetweenCoins {
				get {
					return _delayBetweenCoins;
				}
				set {
					_delayBetweenCoins = value;
				}
			}

			public float duration {
				get {
					return _duration;
				}
				set {
					_duration = value;
				}
			}

			public Vector3 shootFrom {
				get {
					return _shootFrom;
				}
				set {
					_shootFrom = value;
				}
			}

			public Vector3 shootTo {
				get {
					return _shootTo;
				}
				set {
					_shootTo = value;
				}
			}

			public float flightTime {
				get {
					return _flightTime;
				}
				set {
					_flightTime = value;
				}
			}
		}

		private static void _shootCoinsAt (ShootingCoinsData data)
		{
			float delay = 0;
			GameObject prefab = Resources.Load<GameObject> (k_coinToShootAtBalanceName);
			for (int i = 0; i < data.numberOfCoins; i++) {
				GameObject tempCoin = (GameObject)(UnityEngine.Object.Instantiate (prefab));
				// delay is increased before use, so coin i waits (i+1) delays; in the example the
				// last coin leaves at 1.8 and lands at 2.0, the full duration.
				_shootCoinAt (data.shootFrom, data.shootTo, data.flightTime, delay += data.delayBetweenCoins, tempCoin);
			}
		}

		/// <summary>
		/// Longs are stored as strings since PlayerPrefs has no long type.
		/// </summary>
		public static void setLong (string key, long value)
		{
			PlayerPrefs.SetString (key, value.ToString ());
		}

		public static long getLong (string key)
		{
			string tempCreditString = PlayerPrefs.GetString (key);
			long dummy;
			bool couldParse = long.TryParse (tempCreditString, out dummy);
			if (couldParse) {
				return Convert.ToInt64 (PlayerPrefs.GetString (key));
			}

			// A missing key or unparsable string yields 0.
			return 0;
		}

		private static void _shootCoinAt (Vector3 from, Vector3 to, float flightTime, float delay, GameObject coin)
		{
			// The coin stays hidden at the start point until its tween starts after the chain
			// delay.
			coin.SetActive (false);
			coin.transform.position = from;

			GoTweenConfig coinTweenConfig = new GoTweenConfig ();
			PositionTweenProperty posProp = new PositionTweenProperty (to, false, false);
			coinTweenConfig.addTweenProperty (posProp);
			// SineOut easing slows each coin as it nears the target.
			coinTweenConfig.setEaseType (GoEaseType.SineOut);

			// positional tween on the transform
			GoTween tween = new GoTween (coin.transform, flightTime, coinTweenConfig, null);
			tween.setOnStartHandler ((obj) => 
			{
				coin.SetActive (true);
			});
			GoTweenChain chain = new GoTweenChain();
			chain.appendDelay (delay);
			chain.append (tween);
			// On arrival each coin plays the hit sound and is destroyed.
			chain.setOnCompleteHandler ((obj) => 
			{
				SoundManager.sharedManager ().playEffect ("Sounds/coin_hit_balance_tune");
				UnityEngine.Object.DestroyImmediate (coin.gameObject);
			});
			chain.play();
		}
	}
}
