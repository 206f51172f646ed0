/*
 * Runs the app lifecycle. Start makes this component the static instance, creates the Player,
 * adopts or loads the first stage, and creates a child CollectComponent. It then wires up
 * analytics, ads, billing, special gifts, the daily sale, Facebook and rating prompts.
 * ReplaceStage keeps currentStage as the single live stage and unloads the one it replaces.
 * Collect moves the next-collect date through Player into CollectComponent and reschedules local
 * notifications, and collect-state changes are relayed through onCollectChange. Pausing ends the
 * analytics session and resuming restarts it. On Android the back key opens an exit dialog while
 * the game is paused under the key "exit".
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

namespace MelriRia {
	public class AppEnvironment : MonoBehaviour {
		private bool _is_fb_init;
		/// <summary>
		/// DateTime.MinValue means no pause has been recorded yet, and the resume branch then skips
		/// the elapsed-time check.
		/// </summary>
		private DateTime appTimePaused = DateTime.MinValue;
		private Player player;
		private CoinStoreService _coinStoreService;
		private SpecialGiftService _specialGiftService;
		private CollectComponent _collectComponent;
		public event Action<string, bool> onCollectChange;
		public event Action<Int32, Int32> onSpecialGift;
		/// <summary>
		/// Returns null until this component's Start has run, because _instance is assigned only
		/// there.
		/// </summary>
		public static AppEnvironment instance { get { return _instance;}}
		private AbstractStage currentStage;
		private static AppEnvironment _instance;
		/// <summary>
		/// These sentences join the body pool only when getRandomCollectionNotificationBody is
		/// called with isGeneric set to false.
		/// </summary>
		private List<string> genericNotificationSentences = new List<string>() {
			"WOW, it’s already been 3 hours? It’s time for your next bonus. Get it now."
		};

		private List<string> allNotificationSentences = new List<string>() {
			"Your coins are waiting. Come and get them!",
			"Coins are waiting. Collect now!",
			"Your BONUS COINS are waiting! Get ‘em while they’re hot.",
			"Your bonus coins are waiting! Don’t miss out!",
			"Know what time it is? BONUS TIME! Don’t miss out!",
			"Tick tock, don’t have a shock… But you’re ready for another BONUS. Get it now!",
			"Collect your free coins now.",
			"Collect your bonus coins now!",
			"Your BONUS coins are waiting. Act now!"
		};

		/// <summary>
		/// One header is picked at random and used as a localization key, not shown directly.
		/// </summary>
		string[] headerSentences = new string[] { 
			"Your bonus is ready!", "READY FOR A BONUS?", "BOOST YOUR BALANCE.", "BONUS TIME!", "Take a bonus break.", "KACHING", "Psst…"
		};

		//------------------------------------------------------------------------
		void Start () {
			_instance = this;

			Application.targetFrameRate = 60;
			UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

			ScreenManager.sharedManager();

			player = new Player();
			AnalyticsManager.sharedManager().setPlayer(player);

			// We start with the 'default' stage that is a class or prefab in the game itself.
			// This means that there must be a game object named 'stage' in the scene with an attached stage script.
			GameObject so = GameObject.Find("stage");
			if (so != null) {
				// This local shadows the currentStage field, so the field is assigned separately
				// once the script has been initialized.
				AbstractStage currentStage = so.GetComponent<AbstractStage>();
				InitStageScript(currentStage, StageOpenTriggerType.OnApplicationLaunch);
				this.currentStage = currentStage;
			}
			else{
				// currentStage is still null on this path, so ReplaceStage destroys and unloads
				// nothing.
				ReplaceStage(GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OnApplicationLaunch);
			}
			
			AnalyticsManager.sharedManager().logEvent("Session Start");
			AnalyticsManager.sharedManager().reportEvent("SESSION_START", Reporter.makeStandardReport(player));

			// The collect timer lives on its own GameObject parented under this one, and is seeded
			// with the player's stored next-collect date.
			GameObject go = new GameObject("collectComponent");
			_collectComponent = (CollectComponent)go.AddComponent(typeof(CollectComponent));
			_collectComponent.onCollectChange += OnCollectChange;
			_collectComponent.setNextCollectDate(player.getNextCollectDate());
			_collectComponent.transform.parent = transform;

			NotificationManager.ClearRecivedNotifications();
			GameSettingsManager.sharedManager();
			BillingManager billings = BillingManager.sharedManager();
			
			AdManager.instance.setPlayer(player);
			AdManager.instance.LoadAdUrl(player);
			AdManager.instance.LoadShouldDisplayAds(player);
			
			_specialGiftService = new SpecialGiftService();
			// manageSpecialGift is passed as the callback and decides whether a gift is granted
			// once the check finishes.
			_specialGiftService.checkForSpecialGift(player, manageSpecialGift);

			_coinStoreService = new CoinStoreService();
			_coinStoreService.LoadDailySale(player, delegate() {
				AdManager.instance.setSalePromoImageURL(_coinStoreService.salePromoImageURL);
				AdManager.instance.openSalePromo();
			});
			if (!string.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY))
                AppsFlyer.setCustomerUserID(player.getDeviceId());

			AdManager.instance.ShowInterstitial ("Application UnPause",true);

			Debug.Log("Starting Facebook");
			// onFBInit sets _is_fb_init, and resume calls FB.ActivateApp only after that flag is
			// set.
			FB.Init(onFBInit,GameConfig.data.FB_APP_ID,true,true,true,false,true);
			AnalyticsManager.sharedManager().logEvent("App finished Loading");

			SetupUnirate();
		}

		public string getStageName () {
			return this.currentStage.getStageName();
		}

		/// <summary>
		/// Instantiates the new stage before removing the old one. Object.Destroy is deferred to
		/// the end of the frame, so the old stage's name can still be read afterwards to unload its
		/// resources. UnloadUnusedAssets runs last, once the old stage is no longer referenced.
		/// </summary>
		public void ReplaceStage(string stageName, StageOpenTriggerType openTriggerType){
			GameObject newStage = ResourceManager.sharedManager.LoadPrefab("stage", stageName);
			GameObject stageObject = (GameObject)Instantiate(newStage);

			// Destroy the old stage if one exists
			if(currentStage != null){
				UnityEngine.Object.Destroy(currentStage.gameObject);

				// Unload the PREVIOUS STAGE
				ResourceManager.sharedManager.UnloadStage(currentStage.getStageName());
			}

			currentStage = stageObject.GetComponentInChildren<AbstractStage>();
			InitStageScript(currentStage, openTriggerType);
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Every stage, whether adopted from the scene or loaded as a prefab, receives the shared
		/// player and the reason it was opened.
		/// </summary>
		private void InitStageScript(AbstractStage stageScript, StageOpenTriggerType openTriggerType){
			stageScript.setPlayer(player);
			stageScript.setOpenTriggerType(openTriggerType);
		}

		void OnCollectChange(string newLabel,bool canCollect) {
			// The null check covers the case where nothing has subscribed to this event.
			if(onCollectChange != null)
				onCollectChange(newLabel,canCollect);
		}

		/// <summary>
		/// Configures UniRate so the prompt depends only on 5 events, with no day or use
		/// thresholds, a reminder period of 2, no prompt at launch and a customized prompt view;
		/// rate attempts and declines are logged.
		/// </summary>
		private void SetupUnirate() {
			UniRate.Create();
			UniRate.Instance.eventsUntilPrompt = 5;
			UniRate.Instance.daysUntilPrompt = 0;
			UniRate.Instance.usesUntilPrompt = 0;
			UniRate.Instance.usesPerWeekForPrompt = 0;
			UniRate.Instance.remindPeriod = 2;
			UniRate.Instance.autoLocalization = false;
			UniRate.Instance.promptAtLaunch = false;
			UniRate.Instance.onlyPromptIfLatestVersion = false;
			UniRate.Instance.useCustomizedPromptView = true;
			UniRate.Instance.OnUserAttemptToRate += () => {
				AnalyticsManager.instance.logEvent("rate was pressed");
			};
			UniRate.Instance.OnUserDeclinedToRate += () => {
				AnalyticsManager.instance.logEvent("rate was declined");
			};
		}


		public List<CoinPackData> getCoinPacks(){
			return this._coinStoreService.coinPacks;
		}

		/// <summary>
		/// Called back by SpecialGiftService after checkForSpecialGift; when there is no gift it
		/// only logs.
		/// </summary>
		private void manageSpecialGift() {
			if (this._specialGiftService.HasSpecialGift()){
				SpecialGift gift = this._specialGiftService.GetSpecialGift();
				/* present the special gift screen */
				openSpecialGiftScreen(gift);
			}else{
				Debug.Log("no special gift for user");
			}

		}

		/// <summary>
		/// Credits the gift's coins and levels to the player, notifies onSpecialGift subscribers
		/// with those amounts, and logs the gift message.
		/// </summary>
		private void openSpecialGiftScreen(SpecialGift gift) {
			player.addBalance(gift.Coins);
			player.addLevel(gift.Levels);
			if (onSpecialGift != null)
				onSpecialGift(gift.Coins, gift.Levels);
			Debug.Log(gift.Message);
		}

		
		private void onFBInit() {
			_is_fb_init = true;
		}
		//------------------------------------------------------------------------
		void OnEnable () {
			Debug.Log("On Enabled is called");
			
			// Unity calls OnEnable before Start, so this runs before the player exists; Chartboost
			// is asked to cache more-apps content only when none is available.
			if (!ChartboostSDK.Chartboost.hasMoreApps(ChartboostSDK.CBLocation.Default))
			{
				ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
			}

			// AppsFlyer is keyed and tracked only when a dev key is configured, the same guard
			// Start uses before setting the customer user ID.
			if(!string.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY)) {
				AppsFlyer.setAppsFlyerKey(GameConfig.data.APPSFLYER_DEV_KEY);
				AppsFlyer.trackAppLaunch();
			}
		}


		public bool canCollect() {
			return _collectComponent.canCollect();
		}

		/// <summary>
		/// The bonus is computed from the player's level before anything else changes. The next
		/// date is stored in Player first and then read back into the component, so both hold the
		/// same value. Notifications are rescheduled, and the amount is logged last.
		/// </summary>
		public void Collect() {
			int collectBonus = _collectComponent.getCollectBonus(player.getLevel());
            player.addBalance(collectBonus);

			player.setNextCollectDate(_collectComponent.makeNextCollectDate());
			_collectComponent.setNextCollectDate(player.getNextCollectDate());
			setAllCollectionNotifications ();
			Dictionary<string,string> parameters = new Dictionary<string, string>() 
            {
			    {"collectAmount", collectBonus.ToString()}
			};
			AnalyticsManager.sharedManager().logEvent("Collect Pressed",parameters);

		}

		/// <summary>
		/// delay is in seconds, as produced by setAllCollectionNotifications. The randomly chosen
		/// header and body are passed through LanguageManager as localization keys.
		/// </summary>
		void setCollectNotification(int delay, bool isGeneric) {
			string header = getRandomCollectionNotificationHeader();
			string body = getRandomCollectionNotificationBody(isGeneric);

			var headerString = SmartLocalization.LanguageManager.Instance.GetTextValue(header);
			var bodyString = SmartLocalization.LanguageManager.Instance.GetTextValue(body);
			NotificationManager.SendNotification(headerString, bodyString, delay);
		}

		String getRandomCollectionNotificationBody(bool isGeneric) {
			// Working on a copy leaves the field lists unchanged between calls.
			List<string> notificationsSentences = new List<string>(allNotificationSentences);
			if(!isGeneric) {
				for(int index = 0;index < genericNotificationSentences.Count;index++) {
					notificationsSentences.Add(genericNotificationSentences[index]);
				}
			}
			System.Random r = new System.Random();
			// Random.Next's upper bound is exclusive: with the 9 base sentences plus 1 generic
			// one, it returns an index from 0 to 9.
			return notificationsSentences[r.Next(0, notificationsSentences.Count)];
		}

		String getRandomCollectionNotificationHeader() {
			System.Random r = new System.Random();
			return headerSentences[r.Next(0, headerSentences.Length)];
		}

		private bool isPlayerPerformAnySpin() {
			// Returns false only while both score and level still equal their initial values.
			return !(player.getScore() == GameData.INITIAL_SCORE && player.getLevel() == GameData.INITIAL_LEVEL);
		}

		void Update () {
			// This local is always false, so the condition reduces to running on Android.
			bool _back_down_one_time = false;
			if(Application.platform == RuntimePlatform.Android||_back_down_one_time)
				if (Input.GetKeyDown(KeyCode.Escape)) {
					// A back press is ignored while a Chartboost impression is on screen.
					if (ChartboostSDK.Chartboost.isImpressionVisible()) {
						return;
					}
					// The interstitial is shown before the exit dialog only to players who have
					// not spun yet.
					if (!isPlayerPerformAnySpin()) {
						AdManager.instance.ShowInterstitial("pressed back with score '0'",true);
					}
					
					Dialog dialog = DialogManager.sharedManager().displayDialog(
						DialogManager.EXIT_DIALOG_NAME,
						"Are you sure you want to exit?",
						"Yes",
						"No",
						GameConfig.data.FIRST_STAGE);

					// displayDialog can return null, and then nothing is paused. Both buttons
					// release the "exit" pause key taken here.
					if (dialog != null) {
						PauseManager.sharedManager().Pause("exit");
						// "Yes" unpauses, logs the quit, ends the analytics session and quits the
						// application.
						dialog.onButton1Press = delegate() {
							Debug.Log("Exit");
							PauseManager.sharedManager().UnPause("exit");
							AnalyticsManager.sharedManager().logEvent("Application Quit");
							AnalyticsManager.sharedManager().endSession();
							Application.Quit();
						};
						dialog.onButton2Press = delegate() {
							PauseManager.sharedManager().UnPause("exit");
						};
					}

					
				}
		}

		/// <summary>
		/// Pausing records the time, ends the session, and schedules notifications only if a
		/// collect is available now. Resuming clears received notifications and, after a long
		/// enough pause, reloads the daily sale and shows an interstitial. It then always wakes
		/// billing, restarts the session and rechecks for special gifts.
		/// </summary>
		void OnApplicationPause(bool isApplicationPaused){
			Debug.Log("Application Paused:"+isApplicationPaused);
			if(isApplicationPaused) {
				appTimePaused = DateTime.Now;
				AnalyticsManager.sharedManager().endSession();
				if(_collectComponent.canCollect()){
					setAllCollectionNotifications();
				}
			}else {
				NotificationManager.ClearRecivedNotifications();
				if(appTimePaused != DateTime.MinValue) {
					// A pause of 4.9 minutes skips this block, while a pause of 5 minutes or more
					// reloads the sale and shows an ad.
					if (5d <= DateTime.Now.Subtract(appTimePaused).TotalMinutes) {
						
						Debug.Log("Application return from background");
						if (_coinStoreService !=null) {

							_coinStoreService.LoadDailySale(player, delegate() {
								AdManager.instance.setSalePromoImageURL(_coinStoreService.salePromoImageURL);
								AdManager.instance.openSalePromo();
							});
						}
						AdManager.instance.ShowInterstitial ("Application UnPause",true);
					}


				}
				BillingManager.sharedManager().Wake ();
				AnalyticsManager.sharedManager().startSession();
				if(player !=null) {
					AnalyticsManager.sharedManager().reportEvent("SESSION_START", Reporter.makeStandardReport(player));
				}
				if(_specialGiftService !=null) {
					_specialGiftService.checkForSpecialGift(player, manageSpecialGift);
				}
				AnalyticsManager.sharedManager().logEvent("Session Start");
				// FB.ActivateApp is called only once the Facebook init callback has fired.
				if(_is_fb_init) {
					FB.ActivateApp();
				}
			}
		}


		/**
		*  this will clear all notifications and set 1 notification
		* */
		public void setAllCollectionNotifications() {
			// Converts the collect interval from hours to whole seconds, so 3 hours gives 10800
			// and 2.5 hours gives 9000. With a single entry, the loop below does not run.
			var delays = new [] {
				(int)System.Math.Round(_collectComponent.getInitialBonusHoursInterval() * 3600),
			};
			// Existing notifications are cancelled first, so repeated collects do not stack
			// reminders.
			NotificationManager.CancelAllNotifications();
			// use the presonalized textline for the first notification
			setCollectNotification(delays[0], false);
			for(var index = 1;index < delays.Length;index++) {
				setCollectNotification(delays[index], true);
			}
		}
	}
}
