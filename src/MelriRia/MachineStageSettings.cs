/*
 * Builds a slot machine stage's required prefab and sound lists from fixed base lists plus extras
 * chosen by the sibling MachineSettings component's flags. Each of these getters deserializes
 * those settings first and returns a new list, so results follow the current settings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	[RequireComponent(typeof(MachineSettings))]
	public class MachineStageSettings : AbstractStageSetting 
	{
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
			"bigwin_sound",
			"scatterwin_sound",
			"bonuswin_sound",
			"jackpot_win_sound"
		};

		private List<string> _requiredPrefabs = new List<string>()
		{
			"Alert",
			"bonus",
			"CoinStoreScreen",
			"ContactUs",
			"DebugMenu",
			"Dialog",
			"InfoScreen",
			"JackpotWinScreen",
			"LevelUpScreen",
			"LoadingScreen",
			"MoreGamesScreen",
			"SalePromoScreen",
			"SettingsScreen",
			"Symbol",
			"WinBigScreen",
			"WinScatterScreen",
			"WinBonusScreen",
			"RateWindow",
			"InterstitialScreen",
			"IconSlider",
			"StickyWildEffect"
		};

		private List<string> _requiredTextAssets = new List<string>()
		{
			"MachineSettings"
		};

		/// <summary>
		/// Appended after the base prefabs without removing duplicates.
		/// </summary>
		public List<string> extraPrefabs = new List<string>();

		private List<string> _cascadeRequiredSounds = new List<string>()
		{
			"cascade_hit",
			"collapse_sound"
		};

		private List<string> _classicRequiredSounds = new List<string> ()
		{
			"coin_flow_on_win",
		};

		private List<string> _flyingSackPrefabs = new List<string> ()
		{
			"flyingSackScreen"
		};

		public override List<string> requiredPrefabs 
		{
			get {
				var list = new List<string> (); 
				list.AddRange (this._requiredPrefabs);
				list.AddRange (extraPrefabs);
				MachineSettings settings = this.GetComponent<MachineSettings> ();
				settings.Deserialize ();
				if (settings.ENABLE_FLYING_SACK) {
					list.AddRange (this._flyingSackPrefabs);
				}
					return list;
			}
		}

		public override List<string> requiredSounds 
		{
			get { 
				var list = new List<string> (); 
				list.AddRange (this._requiredSounds);
				MachineSettings settings = this.GetComponent<MachineSettings> ();
				settings.Deserialize ();
				// Example: a CASCADE machine with only HAS_REEL_SPIN_SOUND set gets the 15 base
				// sounds, cascade_hit, collapse_sound and reel_spin_sound, 18 in all.
				if (settings.MACHINE_TYPE == MachineType.CASCADE) {
					list.AddRange (this._cascadeRequiredSounds);
				}
				// Machine type selects at most one of the cascade or classic extras; other types
				// add neither.
				if (settings.MACHINE_TYPE == MachineType.CLASSIC) {
					list.AddRange (this._classicRequiredSounds );
				}

				// These three flags are independent, so any combination of the optional sounds can
				// be added.
				if(settings.HAS_REEL_SPIN_SOUND){
					list.Add ("reel_spin_sound");
				}

				if(settings.HAS_SPIN_START_SOUND){
					list.Add ("spin_start_sound");
				}
				if(settings.HAS_SCATTER_SOUND){
					list.Add ("scatter_spin_sound");
				}

				return list;
			}
		}

		public override List<string> requiredTextAssets 
		{
			// The same stored list is returned each time; it is not rebuilt from settings.
			get { return _requiredTextAssets; }
		}
	}
}
