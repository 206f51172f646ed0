/*
 * Runs the lobby stage by wiring GUI button events and ad, collect, gift and download events to
 * handlers that either open an overlay (settings, coin store, sale promo, interstitial, more
 * games) or launch a machine stage. Each overlay adds its ToString() key to openOverlayKeys when
 * it opens and removes it on close, so the list's count tells whether anything covers the lobby.
 * Pressing a machine opens an available stage or starts its download, and a successful download
 * opens the stage only when it was local or no overlay is open. openStage plays the launch
 * animation, stops the looped music and asks AppEnvironment to replace this stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(LobbyStageSettings))]
	public class Lobby : AbstractStage
	{
		/// <summary>
		/// Start subscribes to its events and every handler pushes display updates into it, so it
		/// has to be assigned before Start runs.
		/// </summary>
		public AbstractLobbyGUI lobbyGUI;
		/// <summary>
		/// Stored by setPlayer; gift, collect, purchase and download handlers read it, so setPlayer
		/// has to run before those events fire.
		/// </summary>
		private Player player;
		
		private LobbyStageSettings lobbySettings;
		private bool isReplacingStage = false;
		
		public AudioClip LobbyMusic;
		/// <summary>
		/// Source returned by PlayEffectLooped, kept so openStage can stop the loop; it is set to
		/// null once stopped.
		/// </summary>
		private AudioSource lobbyMusicSource;

		/// <summary>
		/// Keys of the overlays currently open. Because it is a list, two open screens with equal
		/// keys are both counted, and each Remove drops only one of them.
		/// </summary>
		private List<string> openOverlayKeys = new List<string>();
		
		void Awake()
		{
			// RequireComponent guarantees this component exists, and Start and the handlers depend
			// on its lobbyTag.
			lobbySettings = GetComponent<LobbyStageSettings>();
		}

		void Start()
		{
			lobbyGUI.OnMachinePress += onMachinePress;
			lobbyGUI.OnOpenStore += onOpenCoinStore;
			
			// Collect timer updates are subscribed only when the config has a lobby, so otherwise
			// the collect button state is never refreshed from here.
			if( GameConfig.data.HAS_LOBBY )
			{
				AppEnvironment.instance.onCollectChange += collectChange;
			}
						
			AdManager.instance.onInterstitialShow += onInterstitialShow;

			AdManager.instance.onInterstitialClosed += onInterstitialClosed;
			
			// Receives whatever player setPlayer stored before Start, which is null if it has not
			// run yet.
			AdManager.instance.preFetchMoreGames( this.player );
			AdManager.instance.onShowNetworkInterstital += onShowInterstital;
			AdManager.instance.onSalePromoDisplay += onSalePromoDisplay;
			
			lobbyGUI.OnCollectPress += collectPressed;
			lobbyGUI.OnSettingsPress += onSettingsPress;
			lobbyGUI.OnMoreGamesPress += moreGamesPressed;

			AppEnvironment.instance.onSpecialGift += onSpecialGift;
			
			ResourceManager.sharedManager.onDownloadProgressChange += onDownloadProgressChange;
			ResourceManager.sharedManager.onDownloadCompleted += onDownloadCompleted;
			
			// Marks every configured stage whose download is already in progress, so the GUI shows
			// downloads that were started before this lobby existed.
			foreach (StageConfiguration config in GameConfig.data.STAGE_CONFIGURATIONS)
			{
				string stageName = config.name;
				bool isStageDownloading = ResourceManager.sharedManager.isStageDownloadInProgress(stageName);
				lobbyGUI.setStageDownloadStatus(stageName, isStageDownloading);
			}
						
			//Play background music
			if( LobbyMusic != null )
			{
				lobbyMusicSource = SoundManager.sharedManager().PlayEffectLooped( LobbyMusic );
			}
		}

		/// <summary>
		/// Ignores the coin and level arguments and reads the already updated values from player
		/// instead.
		/// </summary>
		private void onSpecialGift(int coins, int levels)
		{
			lobbyGUI.setLevel(player.getLevel());
			lobbyGUI.setBalance(player.getBalance());

		}		
				
		private void onSettingsPress()
		{
			SettingsScreen settingsScreen = SettingsScreen.Create(lobbySettings.lobbyTag, player.getDeviceId(), gameObject);
			// The OnClose delegate captures this same screen, so it removes exactly the key added
			// here.
			openOverlayKeys.Add(settingsScreen.ToString());
			settingsScreen.OnClose += delegate() {
				openOverlayKeys.Remove(settingsScreen.ToString());
			};
			
			AnalyticsManager.sharedManager().logEvent("Opened Settings");
		}

		private void onInterstitialShow()
		{
			// Every interstitial uses the AdManager's own key, so a show paired with a close keeps
			// the count balanced.
			openOverlayKeys.Add(AdManager.instance.ToString());
		}

		private void onInterstitialClosed()
		{
			openOverlayKeys.Remove(AdManager.instance.ToString());
		}

		private void onShowInterstital (Texture2D texture, InterstitialData ad)
		{
			ScreenLauncher screenLauncher = null;
			// When the screen is launched, this raises AdManager's onInterstitialShow itself,
			// which reaches onInterstitialShow above and adds the overlay key. Closing raises
			// onInterstitialClosed, which removes it again.
			screenLauncher = new ScreenLauncher ("InterstitialScreen", lobbySettings.lobbyTag, delegate(Screen s) {
				InterstitialScreen interstitial = s.GetComponentInParent<InterstitialScreen>();

				interstitial.loadInterstitial(texture, ad);
				if( AdManager.instance.onInterstitialShow != null )
				{
					AdManager.instance.onInterstitialShow();
				}
				interstitial.OnClose += delegate () {
					if( AdManager.instance.onInterstitialClosed != null )
					{
						AdManager.instance.onInterstitialClosed();
					}
				};

				InterstitialManager.sharedManager().reportInterstitialShown( player, ad.placement, InterstitialManager.InterstitialSource.MELRIRIA);
			});
			screenLauncher.Launch (delegate() {});
		}
		
		
		private void onSalePromoDisplay(Texture2D texture)
		{
			Debug.Log("on Sale Promo Display Lobby");

			//Display Sale Promo
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("SalePromoScreen", lobbySettings.lobbyTag);
			// Instantiated directly from the prefab rather than through ScreenLauncher; its key is
			// added just below.
			GameObject salePromoScreen = (GameObject)GameObject.Instantiate(prefab);
			SalePromoScreen screen = salePromoScreen.GetComponent<SalePromoScreen>();
			screen.loadImage(texture);
		
			openOverlayKeys.Add(screen.ToString());
			screen.onSalePromoBuy = delegate(SalePromoScreen s) {

				// Looks for an existing coin store in the scene so a second one is never stacked
				// on top. When the promo does open one, closing that store also closes the promo.
				CoinStoreScreen existingCoinStore = FindObjectOfType(typeof(CoinStoreScreen)) as CoinStoreScreen;

				if (existingCoinStore)
				{
					Debug.Log("Trying to open coin store from promo: coin store already open");
				}
				else
				{
				
					AnalyticsManager.sharedManager().logEvent("Opened Coin Store from Sale Promo");
					
					CoinStoreScreen store = openCoinStore();
					store.onCoinStoreClosed += delegate() {
						screen.onClose();
					};
				}
			};
			
			// Assigned with =, which replaces any earlier close handler rather than adding to it.
			screen.onSalePromoClosed = delegate() {
			
				openOverlayKeys.Remove(screen.ToString());
			};
		}

		private void collectChange(string newCollectString, bool canCollect)
		{
			lobbyGUI.setCollectState( canCollect, newCollectString );
		}
		
		private void collectPressed()
		{
			// Collect runs only while AppEnvironment still reports it as collectable; otherwise
			// the press does nothing.
			if( AppEnvironment.instance.canCollect() )
			{
				AppEnvironment.instance.Collect();
				SoundManager.sharedManager().playEffect( ResourceManager.sharedManager.LoadSound("collect_sound", lobbySettings.lobbyTag) );
				// Animates the balance over 2 seconds instead of the default 1, alongside the coin
				// animation.
				lobbyGUI.setBalance(player.getBalance(), 2.0f);
				lobbyGUI.shootCoinsAnimation();
			}
		}
		
		/// <summary>
		/// Returns the store so callers such as the sale promo can attach extra close handlers.
		/// onStorePurchase is assigned with =, so it replaces any handler set earlier.
		/// </summary>
		private CoinStoreScreen openCoinStore()
		{
			CoinStoreScreen store = CoinStoreScreen.Create(lobbySettings.lobbyTag, gameObject);
			openOverlayKeys.Add(store.ToString());
			store.onStorePurchase = delegate(CoinPackData pack, string transactionId) {

				this.player.addBalance(pack.totalCoins);
				this.lobbyGUI.setBalance(this.player.getBalance());
				CoinStoreScreen.ReportPurchase(this.player, pack, transactionId);
			};
			store.onCoinStoreClosed += delegate() {
				openOverlayKeys.Remove(store.ToString());
			};

			return store;
		}
		
		/// <summary>
		/// Wraps openCoinStore to match the GUI's parameterless event and discards the returned
		/// store.
		/// </summary>
		private void onOpenCoinStore()
		{
			openCoinStore();
		}
		
		public override void setPlayer (Player player)
		{
			this.player = player;
			// The balance is set without animation, unlike setBalance.
			lobbyGUI.setBalanceImmediate( this.player.getBalance() );
			lobbyGUI.setLevelProgress( this.player.getLevel(), this.player.getScore() );
			lobbyGUI.setLevel( player.getLevel() );
		}
		
		public override string getStageName ()
		{
			return lobbySettings.lobbyTag;
		}
		
		public override void setOpenTriggerType(StageOpenTriggerType openTriggerType)
		{
			lobbyGUI.setStageOpenTriggerType(openTriggerType);
		}
		
		/// <summary>
		/// A stage that is not available always gets DownloadStage called. The GUI is told a
		/// download started only when needToDownloadStage is true.
		/// </summary>
		private void onMachinePress(string machine)
		{
			if (ResourceManager.sharedManager.isStageAvailable(machine))
			{
				openStage(machine);
			}
			else
			{
				if (ResourceManager.sharedManager.needToDownloadStage(machine))
				{
					lobbyGUI.onStageDownloadStarted(machine);
				}
				
				ResourceManager.sharedManager.DownloadStage(machine, this.player);
			}
		}
		
		/// <summary>
		/// Local downloads always open. For example, if a remote download finishes while the coin
		/// store is open, the count is 1 and the stage is not opened, although the GUI still shows
		/// the download as completed.
		/// </summary>
		private bool shouldOpenStageAfterDownload(ResourceManager.DownloadCompletionInfo downloadInfo)
		{
			return downloadInfo.localDownload || openOverlayKeys.Count == 0;
		}
		
		private void openStage(string stageName)
		{
			// Guards against a second launch once a launch has begun; the flag is never cleared here
			// because the lobby is replaced.
			if( !isReplacingStage )
			{
				isReplacingStage = true;
				// Disables the lobby UI for the whole launch animation.
				lobbyGUI.SetUIStatus(false);
				lobbyGUI.runStageLaunchAnimationSequence(stageName, delegate() {
					
					//Stop lobby music
					if( LobbyMusic != null && lobbyMusicSource != null )
					{
						SoundManager.sharedManager().StopEffectLooped( lobbyMusicSource );
						lobbyMusicSource = null;
					}
					
					AppEnvironment.instance.ReplaceStage(stageName, StageOpenTriggerType.OpenedFromAnotherStage);
				});
			}
		}
		
		private void onDownloadCompleted(string machine,  ResourceManager.DownloadCompletionInfo downloadInfo)
		{
			// Any result other than DownloadSucceeded counts as a failure and gets the fixed
			// message and a DOWNLOAD_FAILED event.
			bool isSuccessful = downloadInfo.result == ResourceManager.DownloadCompletionResult.DownloadSucceeded;
			
			string errorMessage = System.String.Empty;
			if (!isSuccessful) {
				errorMessage = "Download failed. Please check your internet connection and try again later.";
				lobbyGUI.onStageDownloadCompleted(machine, isSuccessful, errorMessage);
				AnalyticsManager.sharedManager().reportEvent("DOWNLOAD_FAILED", Reporter.makeStandardReport(player));
			} else {
				errorMessage = System.String.Empty;
				
				lobbyGUI.onStageDownloadCompleted(machine, isSuccessful, errorMessage);
				
				if (shouldOpenStageAfterDownload(downloadInfo)) {
					openStage(machine);
				}
			}
		}
		
		private void onDownloadProgressChange (string machine, float progress)
		{
			lobbyGUI.setStageDownloadProgress(machine, progress);
		}
		
		void OnDisable()
		{
			Debug.Log("On Disable");
			// AdManager handlers are removed only while AdManager.wasDestroyed is false, so the
			// instance is never touched after it is gone.
			if (!AdManager.wasDestroyed)
			{
				AdManager.instance.onShowNetworkInterstital -= onShowInterstital;
				AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
				AdManager.instance.onInterstitialShow -= onInterstitialShow;
				AdManager.instance.onInterstitialClosed -= onInterstitialClosed;
			}
			AppEnvironment.instance.onCollectChange -= collectChange;
			AppEnvironment.instance.onSpecialGift -= onSpecialGift;
			
			ResourceManager.sharedManager.onDownloadProgressChange -= onDownloadProgressChange;
			ResourceManager.sharedManager.onDownloadCompleted -= onDownloadCompleted;
		}
		
		private void moreGamesPressed()
		{
			// The screen is launched only when showMoreGames invokes this callback with a
			// background texture.
			AdManager.instance.showMoreGames (delegate(Texture2D background) {

				ScreenLauncher screenLauncher = null;
				screenLauncher = new ScreenLauncher ("MoreGamesScreen", lobbySettings.lobbyTag, delegate(Screen s) {
					MoreGamesScreen moreGames = s.GetComponentInParent<MoreGamesScreen>();
					// Adds the key before loading tiles, and OnClose removes the same key.
					this.openOverlayKeys.Add(moreGames.ToString());
										
					moreGames.OnClose += delegate() {
						openOverlayKeys.Remove(moreGames.ToString());				
					};
					moreGames.loadMoreGames(AdManager.instance.getMoreGamesTilesList(),background);
				});	
				screenLauncher.Launch (delegate() {});
			});
		}
	}
}
