/*
 * Builds the string dictionaries sent as analytics reports. makeStandardReport gathers player, app
 * and device fields. The other two builders start from it and add either spin details or caller
 * parameters, and the public tags name the events that callers report.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
	public class Reporter {

		private const string BALANCE = "balance";
		private const string DEVICE_ID = "device_id";
		private const string PLATFORM = "platform";
		private const string LEVEL = "level";
		private const string APP_ID = "app_id";
		private const string APP_VERSION = "app_version";
		private const string WIN_AMOUNT = "win_amount";
		private const string TOTAL_BET = "total_bet";
		private const string LINES = "lines";
		private const string ODDS_ID = "odds_id";
		private const string OS_VERSION = "os_version";
		private const string DEVICE_MODEL = "device_model";
		private const string DEVICE_UNIQUE_ID = "device_unique_id";
		private const string STAGE_NAME = "stage_name";
		private const string ADVERTISING_ID = "advertising_id";
		private const string VENDOR_ID = "vendor_id";

		public const string SPIN_EVENT_TAG = "SPIN";
		public const string NO_MORE_COINS_EVENT_TAG = "NO_MORE_COINS";
		public const string BONUS_EVENT_TAG = "BONUS";
		public const string SCATTER_EVENT_TAG = "SCATTER";
		public const string BIG_WIN_EVENT_TAG = "BIG_WIN";
		public const string JACKPOT_EVENT_TAG = "JACKPOT";
		public const string LEVEL_UP_EVENT_TAG = "LEVEL_UP";
		public const string FLYING_SACK_EVENT_TAG = "FLYING_SACK";
		public const string MORE_GAMES_EVENT_TAG = "MORE_GAMES";
		public const string SESSION_START_EVENT_TAG = "SESSION_START";

		public const string PURCHASE_EVENT = "PURCHASE";
		public const string DOWNLOAD_FAILED = "DOWNLOAD_FAILED";

		public const string INTERSTITIAL_CALLED_EVENT_TAG = "INTERSTITIAL_CALLED";
		public const string INTERSTITIAL_SHOWN_EVENT_TAG = "INTERSTITIAL_SHOWN";
		public const string INTERSTITIAL_CLICKED_EVENT_TAG = "INTERSTITIAL_CLICKED";

		public const string SLIDING_OFFER_SHOWN_EVENT_TAG = "SLIDING_OFFER_SHOWN";
		public const string SLIDING_OFFER_CALLED_EVENT_TAG = "SLIDING_OFFER_CALLED";
		public const string SLIDING_OFFER_CLICKED_EVENT_TAG = "SLIDING_OFFER_CLICKED";

		public Reporter () {}

		public static Dictionary<string,string> makeSpinReport(IPlayer player, ISpinResult spin, int lines, long total_bet, string odds_id)
		{
			// The spin keys differ from every standard key, so these Add calls cannot hit a
			// duplicate, and a null odds_id is stored as a null value.
			Dictionary<string,string> report = makeStandardReport(player);
			report.Add(WIN_AMOUNT, spin.winAmount.ToString());
			report.Add(TOTAL_BET, total_bet.ToString());
			report.Add(LINES, lines.ToString());
			report.Add(ODDS_ID, odds_id);

			return report;
		}

		public static Dictionary<string,string> makeStandardReport(IPlayer player)
		{
			// player must be non-null, because its balance, device id and level are read here.
			Dictionary<string, string> report = new Dictionary<string, string>();
			report.Add(BALANCE, player.getBalance().ToString());
			report.Add(DEVICE_ID, player.getDeviceId());
			report.Add(PLATFORM, Tools.getPlatformName());
			report.Add(LEVEL, player.getLevel().ToString());
			report.Add(APP_ID, GameConfig.data.APP_ID);
			report.Add(APP_VERSION, GameConfig.data.APP_VERSION);
            report.Add(OS_VERSION, SystemInfo.operatingSystem);
            report.Add(DEVICE_MODEL, SystemInfo.deviceModel);
            report.Add(DEVICE_UNIQUE_ID, SystemInfo.deviceUniqueIdentifier);
			// The stage name is included only when AppEnvironment.instance tests true, so a report
			// may or may not carry that key.
			if(AppEnvironment.instance)
			{
				report.Add(STAGE_NAME, AppEnvironment.instance.getStageName());
			}
			return report;
		}

		/// <summary>
		/// Returns a new dictionary and only reads parameters; an empty parameters dictionary
		/// yields the plain standard report.
		/// </summary>
		public static Dictionary<string,string> makeStandardReportWithParameters(IPlayer player, Dictionary<string,string> parameters)
		{
			Dictionary<string, string> report = makeStandardReport(player);
			foreach(string key in parameters.Keys)
			{
				// Standard fields win over caller parameters with the same key. Given level 99 and
				// placement menu, level keeps the player's value and only placement is added.
				if(!report.ContainsKey(key))
				report.Add(key,parameters[key]);
			}
			return report;
		}
	}
}
