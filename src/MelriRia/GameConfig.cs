/*
 * A scene component that holds the per-app identifiers, flags and stage list, and publishes itself
 * as the static GameConfig.data. Awake copies the android_* values into the platform-neutral key
 * properties, starts an analytics session and builds a lookup of stages by name. Code that reads
 * GameConfig.data or calls getStageConfiguration needs this Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
	public class GameConfig : MonoBehaviour, IGameConfig {
		private Dictionary<string, StageConfiguration> stageConfigurationLookup;
		public string app_id;

		public string app_name;

		public string content_path;

		public string android_public_key;

		public string ios_sku;

		public string facebook_app_id;

		public string amazon_flurry_api_key;
		public string android_flurry_api_key;
		public string ios_flurry_api_key;

		public string amazon_chartboost_app_id;
		public string amazon_chartboost_app_signature;
		public string android_chartboost_app_id;
		public string android_chartboost_app_signature;
		public string ios_chartboost_app_id;
		public string ios_chartboost_app_signature;

		public string amazon_appsflyer_dev_key;
		public string android_appsflyer_dev_key;
		public string ios_appsflyer_dev_key; 
		public string ios_appsflyer_app_id;

		public string pw_app_code;
		public string pw_android_project_id;

		public bool hasLobby;
		public float collectHourDuration;
		public bool isPortrait;

		public List<StageConfiguration> stages;

		private string versionCode = "1.285";

		private string applovin = "YOUR_APPLOVIN_SDK_KEY";

		public string APP_VERSION { 
			get { 
				return app_version; 
			} 
		}

		public string APPLOVIN_SDK_KEY{
			get{
				return applovin;
			}
		}

		public string APP_ID { 
			get { 
				return app_id; 
			} 
		}
		
		public string FB_APP_ID{
			get { 
				return facebook_app_id;
			}
		}

		/// <summary>
		/// Set only in Awake, from android_flurry_api_key. The amazon_ and ios_ variants are read
		/// only by getUniqueIDS.
		/// </summary>
		public string FLURRY_API_KEY { 
			get { 
				return _flurryApiKey; 
			} 
			private set {
				_flurryApiKey = value;
			}
		}

		public string CB_APP_ID{ 
			get { 
				return _cbAppId; 
			} 
			private set {
				_cbAppId = value;
			}
		}

		public string CB_APP_SIGNATURE{ 
			get { 
				return _cbAppSignature;
			} 
			private set {
				_cbAppSignature = value;
			}
		}

		public string APPSFLYER_DEV_KEY { 
			get{
				return _appsflyerDevKey;
			}
			private set{
				_appsflyerDevKey = value;
			}
		}

		public string APP_NAME { 
			get { 
				return app_name; 
			} 
		}

		public string PW_APP_CODE { 
			get { 
				return	pw_app_code; 
			} 
		}

		public string PW_ANDROID_PROJECT_ID { 
			get { 
				return	pw_android_project_id; 
			} 
		}

		public string APPSFLYER_iOS_APP_ID { 
			get { 
				return ios_appsflyer_app_id; 
			} 
		}

		public bool HAS_LOBBY {
			get {
				return this.hasLobby;
			}
		}

		public float collectHoursDuration {
			get {
				return this.collectHourDuration;
			}
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException when the stage list is empty.
		/// </summary>
		public string FIRST_STAGE {
			get {
				return this.stages[0].name;
			}
		}

		public bool IS_PORTRAIT {
			get {
				return this.isPortrait;
			}
		}

		public List<StageConfiguration> STAGE_CONFIGURATIONS {
			get {
				return this.stages;
			}
		}
		
		/// <summary>
		/// Throws KeyNotFoundException for a name that is not in the stage list. Before Awake the
		/// lookup is null.
		/// </summary>
		public StageConfiguration getStageConfiguration(string stageName){
			return this.stageConfigurationLookup[stageName];
		}
		
		public string app_version {
			get {
				return versionCode; 
			}
		}

		static GameConfig _data;
		string _flurryApiKey;
		string _cbAppId;
		string _cbAppSignature; 
		string _appsflyerDevKey; 

		// static config object that can be accessed anywhere
		public static IGameConfig data {
			get {
				return _data;
			}
			set {
				_data = (GameConfig)value;
			}
		}

		/// <summary>
		/// Returns 14 values in a fixed order, keeping any nulls and repeats. content_path and the
		/// *_appsflyer_* and pw_* fields are not included.
		/// </summary>
		public List<string> getUniqueIDS(){
			
			List<string> ids = new List<string>();
			
			ids.Add(app_id);
			ids.Add(app_name);
			ids.Add(android_public_key);
			ids.Add(ios_sku);
			ids.Add(facebook_app_id);
			
			ids.Add(amazon_flurry_api_key);
			ids.Add(android_flurry_api_key);
			ids.Add(ios_flurry_api_key);
			
			ids.Add(amazon_chartboost_app_id);
			ids.Add(amazon_chartboost_app_signature);
			ids.Add(android_chartboost_app_id);
			ids.Add(android_chartboost_app_signature);
			ids.Add(ios_chartboost_app_id);
			ids.Add(ios_chartboost_app_signature);
			
			return ids;
		}
		
		void Awake() {
			// Published first, so GameConfig.data is already set when the analytics calls below
			// run.
			_data = this;
			CB_APP_ID = android_chartboost_app_id;
			CB_APP_SIGNATURE = android_chartboost_app_signature;
			FLURRY_API_KEY = android_flurry_api_key;
			this.APPSFLYER_DEV_KEY = android_appsflyer_dev_key;
			
			AnalyticsManager.sharedManager().startSession();
			AnalyticsManager.sharedManager().logEvent("App Started Loading");

			// Create lookup dictionary for stage configurations
			this.stageConfigurationLookup = new Dictionary<string, StageConfiguration>();
			// Dictionary.Add throws ArgumentException if two stages share a name, which ends Awake
			// with the lookup only partly filled.
			foreach(StageConfiguration stage in this.STAGE_CONFIGURATIONS){
				this.stageConfigurationLookup.Add(stage.name, stage);
			}
		}

	}
}
