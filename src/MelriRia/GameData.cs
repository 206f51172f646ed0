/*
 * Player progress kept in PlayerPrefs under fixed keys. The field initialisers give new-player
 * defaults, and load overwrites only the fields whose key exists. save writes the fields back and
 * flushes them with PlayerPrefs.Save. On first run, load also creates a device id and stores it.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	/// Coins, score.
	public class GameData {
		/// <summary>
		/// New players start with 1000 coins until load finds a saved balance.
		/// </summary>
		public long balance = 1000;
		public long score;
		public int level = INITIAL_LEVEL; //current level
		public int lastBet; //player last bet
		public long jackpot = INITIAL_DEFAULT_JACKPOT; // max paid amount
		public DateTime nextCollectDate = DateTime.Now; // for free coins collection
		public string deviceId = null;
		public bool hasSeenBonus;

		public static readonly string BALANCE_ENTRY_TAG = "balance";
		public static readonly string SCORE_ENTRY_TAG = "score";
		public static readonly string LEVEL_ENTRY_TAG = "level";
		public static readonly string LAST_BET_ENTRY_TAG = "lastBet";
		public static readonly string JACKPOT_ENTRY_TAG = "jackpot";
		public static readonly string NEXT_COLLECT_ENTRY_TAG = "nextCollectDate";
		public static readonly string DEVICE_ID_ENTRY_TAG = "deviceId";
		public static readonly string SEEN_BONUS_ENTRY_TAG = "hasSeenBonus";

		public static readonly int INITIAL_SCORE = 0;
		public static readonly int INITIAL_LEVEL = 1;
		public const long INITIAL_DEFAULT_JACKPOT = 1000000;

		public void save(){
			// PlayerPrefs stores only int, float and string values, so the long fields go through
			// Tools.
			Tools.setLong(BALANCE_ENTRY_TAG, balance);
			Tools.setLong(SCORE_ENTRY_TAG, score);

			PlayerPrefs.SetInt(LEVEL_ENTRY_TAG, level);
			// ToBinary packs the ticks and the DateTimeKind into one long, which is stored as
			// text. load reverses this with Convert.ToInt64 and FromBinary.
			PlayerPrefs.SetString(NEXT_COLLECT_ENTRY_TAG, nextCollectDate.ToBinary().ToString());
			PlayerPrefs.SetString(DEVICE_ID_ENTRY_TAG, deviceId);
			PlayerPrefs.SetInt(SEEN_BONUS_ENTRY_TAG, (hasSeenBonus == true) ? 1 : 0);

			PlayerPrefs.SetInt( GameData.LAST_BET_ENTRY_TAG, lastBet );

			PlayerPrefs.Save();
		}

		public bool hasKey(string key){
			return PlayerPrefs.HasKey(key);
		}

		public void load(){
			if(PlayerPrefs.HasKey(BALANCE_ENTRY_TAG)){
				this.balance = Tools.getLong(BALANCE_ENTRY_TAG);
			}
			
			if(PlayerPrefs.HasKey(JACKPOT_ENTRY_TAG)){
				this.jackpot = Tools.getLong(JACKPOT_ENTRY_TAG);
			}

			if(PlayerPrefs.HasKey(SCORE_ENTRY_TAG)) {
				this.score = Tools.getLong(SCORE_ENTRY_TAG);
			}

			if(PlayerPrefs.HasKey(LEVEL_ENTRY_TAG)){
				this.level = PlayerPrefs.GetInt(LEVEL_ENTRY_TAG);
			}

			if(PlayerPrefs.HasKey(LAST_BET_ENTRY_TAG) ) {
				this.lastBet = PlayerPrefs.GetInt(LAST_BET_ENTRY_TAG);
			} 

			if(PlayerPrefs.HasKey(NEXT_COLLECT_ENTRY_TAG)){
				// Convert.ToInt64 throws FormatException if the stored text is not a number.
				Int64 nextCollectLong = Convert.ToInt64( PlayerPrefs.GetString(NEXT_COLLECT_ENTRY_TAG));
				this.nextCollectDate = DateTime.FromBinary(nextCollectLong);
			}

			if(PlayerPrefs.HasKey(SEEN_BONUS_ENTRY_TAG)){
				// Any nonzero stored value reads as true.
				hasSeenBonus = (PlayerPrefs.GetInt(SEEN_BONUS_ENTRY_TAG) == 0) ? false : true;
			}

			if(PlayerPrefs.HasKey(DEVICE_ID_ENTRY_TAG)){
				deviceId = PlayerPrefs.GetString(DEVICE_ID_ENTRY_TAG);
			} else {
				// A new GUID is made only when no id is stored and is then kept under the key, so
				// later loads return the same id.
				deviceId = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(DEVICE_ID_ENTRY_TAG, deviceId);
			}

			Debug.Log("Player " + deviceId +" data loaded");
		}
		
		void OnApplicationQuit(){
		}
		void OnApplicationPause(){
		}
	}
}
