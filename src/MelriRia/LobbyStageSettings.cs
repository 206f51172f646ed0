/*
 * Lists the prefab, sound and text asset names the lobby stage declares as required; it needs no
 * text assets.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class LobbyStageSettings : AbstractStageSetting 
	{
		public string lobbyTag;

		/// <summary>
		/// Unlike the machine settings, the lobby always includes the cascade sounds cascade_hit
		/// and collapse_sound.
		/// </summary>
		private List<string> _requiredSounds = new List<string>()
		{
			"win_sound_1",
			"win_sound_2",
			"win_sound_3",
			"spin_sound",
			"levelup_sound",
			"collect_sound",
			"auto_spin_sound",
			"fireBallWoosh",
			"reelStopSound1",
			"reelStopSound2",
			"reelStopSound3",
			"cascade_hit",
			"collapse_sound",
			"bigwin_sound",
			"scatterwin_sound",
			"bonuswin_sound",
			"jackpot_win_sound"
		};

		private List<string> _requiredTextAssets = new List<string>()
		{
		};

		/// <summary>
		/// A new list is built on every get, so callers may change it freely.
		/// </summary>
		public override List<string> requiredPrefabs
		{
			get 
			{
				List<string> prefabs = new List<string>();
				prefabs.Add("Alert");
				prefabs.Add("CoinStoreScreen");
				prefabs.Add("ContactUs");
				prefabs.Add("DebugMenu");
				prefabs.Add("Dialog");
				prefabs.Add("JackpotWinScreen");
				prefabs.Add("LevelUpScreen");
				prefabs.Add("LoadingScreen");
				prefabs.Add("MoreGamesScreen");
				prefabs.Add("SalePromoScreen");
				prefabs.Add("SettingsScreen");
				prefabs.Add("WinBigScreen");
				prefabs.Add("WinScatterScreen");
				prefabs.Add("WinBonusScreen");
				prefabs.Add("RateWindow");
				prefabs.Add("InterstitialScreen");
				prefabs.Add("IconSlider");
				prefabs.Add("StickyWildEffect");
				return prefabs;
			}
		}

		public override List<string> requiredSounds
		{
			// Returns the same stored list each time, so changes made by a caller persist into
			// later calls.
			get { return _requiredSounds; }
		}

		public override List<string> requiredTextAssets
		{
			get { return _requiredTextAssets; }
		}
	}
}
