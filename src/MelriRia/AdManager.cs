/*
 * Singleton Unity component that drives ads: interstitials tried network by network in a
 * server-supplied priority order, sliding ads requested on a timer, a more-games screen or link,
 * and a sale promo image. Server calls go through ServerRequest with the same device fields, and
 * each response is parsed into fields of this class or handed to a callback. Interstitial attempts
 * share placemntToStatusDict: ShowInterstitialCoroutine stores a fresh status for a placement,
 * calls that network's show delegate, then polls until a Chartboost event, an AppLovin message or
 * the server fetch callback sets isDisplayed or failedToLoad. Awake fills the delegate map and
 * hooks the SDK events that ShowInterstitial relies on, and OnDestroy unhooks the Chartboost ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ChartboostSDK;

namespace MelriRia
{
public class AdManager : MonoBehaviour
{
    
    /// <summary>
    /// Raised by displayAd once the interstitial image has loaded, and only while Time.timeScale is
    /// above zero.
    /// </summary>
    public event Action<Texture2D, InterstitialData> onShowNetworkInterstital;
    /// <summary>
    /// Raised by LoadPromoImageFromURL with the promo texture; getNumberOfSubscribers counts its
    /// handlers.
    /// </summary>
    public event Action<Texture2D> onSalePromoDisplay;
    /// <summary>
    /// Member names are matched by Enum.Parse against strings from getAdNetworksPriority, so
    /// renaming a member changes which server strings are accepted.
    /// </summary>
    public enum AdNetworkId
    {
        Chartboost,
        MelriRia,
        AppLovin
    }

    /// <summary>
    /// Progress of one network attempt for one placement; created by ShowInterstitialCoroutine and
    /// changed by SDK events or fetch callbacks.
    /// </summary>
    private class InterstitialDisplayStatus
    {
        public AdNetworkId networkId;
        public bool isDisplayed;
        public bool failedToLoad;

        /// <summary>
        /// Stays true until either flag is set, and ShowInterstitialCoroutine keeps polling while
        /// it is true, so a network that sets neither flag holds the coroutine on that network.
        /// </summary>
        public bool isBeingProcessed
        {
            get
            {
                return !isDisplayed && !failedToLoad;
            }
        }
    }    

	/// <summary>
	/// Common signature of the three Show*Interstitial methods, so networkToDelegateDict can map
	/// each network id to its show call.
	/// </summary>
	private delegate void ShowInterstitialDelegate(string placement);
    public enum MoreGamesAction {OPEN_URL_ACTION, OPEN_CHARTBOOST_MORE_APPS}
    
	public const string DEFAULT_AD_URL = "";
    public const bool DEFAULT_SD_DISPLAY_ADS = true;
    /// <summary>
    /// LoadAdUrl compares the server's "action" field with this and the next constant to choose
    /// moreGamesAction.
    /// </summary>
    public const string OPEN_URL_ACTION_STRING="openurl";
    public const string OPEN_CHARTBOOST_MORE_APPS_STRING="openchartboostmoreapps";
    /// <summary>
    /// Wait between sliding-ad requests in SlidingAdAppearanceTimer; the first request comes after
    /// one full interval, not at Start.
    /// </summary>
    public const int SLIDING_AD_INTERVAL_REQUEST_SECONDS = 120;
    
    /// <summary>
    /// Read on each timer tick; pausing and continuing only flip this flag, so the coroutine keeps
    /// running and ticks are skipped.
    /// </summary>
    private bool isShowingSlidingAds;
    /// <summary>
    /// Kept so StopShowingSlidingOffers can stop the same coroutine object that
    /// StartShowingSlidingOffers started.
    /// </summary>
    private IEnumerator slidingAdTimer;

    /// <summary>
    /// Set through setPlayer and used by calls that take no player argument, such as
    /// getAdNetworksPriority, ShowSlidingAd and interstitial reporting, so it must be set before
    /// those run.
    /// </summary>
    private IPlayer player;



    public Action onInterstitialShow;
    public Action onInterstitialClosed;
    /// <summary>
    /// DateTime.MinValue lets the first openSalePromo call pass the one-day check.
    /// </summary>
    DateTime openPromoTime = DateTime.MinValue;
    
	
    private string _saleImgUrl;

    /// <summary>
    /// Order used until getAdNetworksPriority replaces it with the server's list.
    /// </summary>
    List<AdNetworkId> networksPriorityList = new List<AdNetworkId>()
    {
        AdNetworkId.Chartboost,
        AdNetworkId.MelriRia,
        AdNetworkId.AppLovin
    };

    /// <summary>
    /// Filled in Awake with one show method per AdNetworkId; ShowInterstitialCoroutine indexes it
    /// for every network in the priority list.
    /// </summary>
    Dictionary<AdNetworkId, ShowInterstitialDelegate> networkToDelegateDict = new Dictionary<AdNetworkId, ShowInterstitialDelegate>();
    /// <summary>
    /// Keyed by placement; each network attempt replaces the entry, so callbacks for a placement
    /// reach the status of the network tried last.
    /// </summary>
    Dictionary<string, InterstitialDisplayStatus> placemntToStatusDict = new Dictionary<string, InterstitialDisplayStatus>();
    // The SDK's events are static, so the handlers are kept for OnDestroy to take off again.
    Action<CBLocation> onChartboostClick, onChartboostDisplay, onChartboostDismiss;
    Action<bool> onChartboostPause;
    Action<CBLocation, CBImpressionError> onChartboostFail;

    /// <summary>
    /// Filled by preFetchMoreGames; null until its response arrives, which hasMoreGamesData treats
    /// as no data.
    /// </summary>
    List<MoreGamesTileData> moreGamesTiles;
    string moreGamesBackgroundUrl;
    
	/// <summary>
	/// Used both as the name of the GameObject made by Create and as the AppLovin listener target,
	/// so the two must stay equal.
	/// </summary>
	private static readonly string gameObjectName = "AdService";
	private static AdManager _instance;

    /// <summary>
    /// Last ad passed to displaySliderAd; displaySliderAdRutine reads its ad from the load sender
    /// instead.
    /// </summary>
    AdData slidingData;

    private string _adUrl;
    private string _adAppId;
    private bool _shouldDisplayAds;
    private MoreGamesAction _moreGamesAction;

    /// <summary>
    /// Lazy singleton; because Unity's == reports a destroyed component as null, reading this after
    /// destruction creates a new GameObject and component.
    /// </summary>
    public static AdManager instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = Create();
            }            
            return _instance;
        }
    }

	/// <summary>
	/// Uses the same Unity null comparison, so it is also true before instance is first read.
	/// </summary>
	public static bool wasDestroyed
	{
		get { return _instance == null; }
	}

    public int getNumberOfSubscribers()
    {
        if (onSalePromoDisplay == null)
            return 0;
        return onSalePromoDisplay.GetInvocationList().Length;
    }	

    /// <summary>
    /// Passed to ResourceManager when displaySliderAdRutine loads the slider prefab.
    /// </summary>
    string resourceRequestTag = string.Empty;

    bool _isInitialized = false;
    public void setResourceRequestTag(string resourceRequestTag)
    {
        this.resourceRequestTag = resourceRequestTag;
    }
	
	/// <summary>
	/// AddComponent runs Awake before returning, so the new instance already has its network
	/// delegates and SDK handlers in place.
	/// </summary>
	static AdManager Create()
	{		
		GameObject go = new GameObject(gameObjectName);
		return go.AddComponent<AdManager>();
	}

    


    public void setPlayer(IPlayer player)
    {
        this.player = player;
    }

    /// <summary>
    /// Only stored here; openSalePromo loads the image from this URL later.
    /// </summary>
    public void setSalePromoImageURL(string salePromoImageURL)
    {
        this._saleImgUrl = salePromoImageURL;
    }

    public string adUrl
    {
        get
        {
            return _adUrl;
        }
        private set
        {
            _adUrl = value;
        }
    }

    public string AdAppID
    {
        get
        {
            return _adAppId;
        }
        private set
        {
            _adAppId = value;
        }
    }

    public bool shouldDisplayAds
    {
        get 
        {
            return _shouldDisplayAds;
        }
        private set
        {
            _shouldDisplayAds = value;
        }
    }

    public MoreGamesAction moreGamesAction
    {
        get
        {
            return _moreGamesAction;
        }
        private set
        {
            _moreGamesAction = value;
        }
    }

    /// <summary>
    /// Each SDK handler is stored in a field within the same expression as the +=, so OnDestroy can
    /// remove the exact delegate that was added.
    /// </summary>
    void Awake()
    {
        adUrl = string.Empty;
        shouldDisplayAds = true;        

        networkToDelegateDict.Add(AdNetworkId.Chartboost, ShowChartboostInterstitial);
        networkToDelegateDict.Add(AdNetworkId.MelriRia, ShowMelriRiaInterstitial);
        // A network id missing from this map would make ShowInterstitialCoroutine throw when the
        // priority list names it.
        networkToDelegateDict.Add(AdNetworkId.AppLovin, ShowApplovinInterstital);

        AppLovin.SetSdkKey(GameConfig.data.APPLOVIN_SDK_KEY);
        AppLovin.InitializeSdk();
        // AppLovin delivers its events as messages to the GameObject with this name, where
        // onAppLovinEventReceived handles them.
        AppLovin.SetUnityAdListener(gameObjectName);

        Chartboost.didClickInterstitial += onChartboostClick = (interstitial) =>
        {
            InterstitialManager.sharedManager().reportInterstitialClicked(player, interstitial.ToString(), InterstitialManager.InterstitialSource.CHARTBOOST);
        };

        Chartboost.didDisplayInterstitial += onChartboostDisplay = (interstitial) =>
        {
            // The location's string must already be a key, as set by ShowInterstitialCoroutine, or
            // the indexer throws KeyNotFoundException.
            InterstitialDisplayStatus status = placemntToStatusDict[interstitial.ToString()];
            // Setting this ends the polling loop in ShowInterstitialCoroutine and stops it from
            // trying lower-priority networks.
            status.isDisplayed = true;            
            InterstitialManager.sharedManager().reportInterstitialShown(player, interstitial.ToString(), InterstitialManager.InterstitialSource.CHARTBOOST);            
            if (onInterstitialShow != null)
                onInterstitialShow();
        };

        Chartboost.didDismissInterstitial += onChartboostDismiss = (interstitial) =>
        {
            AnalyticsManager.instance.logEvent("interstitial was dismissed");
            if (onInterstitialClosed != null)
                onInterstitialClosed();
        };

        // Chartboost notified - Unity pause event
        Chartboost.onPause += onChartboostPause = (paused) =>
        {
            // Pause and UnPause use the same "chartboost" key, so the SDK's resume clears the
            // pause this handler set.
            if (paused)
                PauseManager.sharedManager().Pause("chartboost");
            else
                PauseManager.sharedManager().UnPause("chartboost");
        };

        // Marking failure lets ShowInterstitialCoroutine move on to the next network in the
        // priority list.
        Chartboost.didFailToLoadInterstitial += onChartboostFail = (cbLocation, error) => 
        {
            InterstitialDisplayStatus status = placemntToStatusDict[cbLocation.ToString()];
            status.failedToLoad = true; 
        };
    }


    /// <summary>
    /// Receives AppLovin SDK messages by name through the object registered with
    /// SetUnityAdListener, so the GameObject name must stay equal to gameObjectName.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        // AppLovin messages carry no placement, so every status whose network is AppLovin is
        // marked, whichever placement it belongs to.
        if (string.Equals(ev, "LOADFAILED"))
        {
            foreach (InterstitialDisplayStatus status in placemntToStatusDict.Values)
            {
                if (status.networkId == AdNetworkId.AppLovin)
                    status.failedToLoad = true;
            }
        }

        if (string.Equals(ev, "DISPLAYEDINTER"))
        {
            if (onInterstitialShow != null)
                onInterstitialShow();

            // Each AppLovin status is marked displayed and reported under its own placement key.
            foreach (string placement in placemntToStatusDict.Keys)
            {
                InterstitialDisplayStatus status = placemntToStatusDict[placement];
                if (status.networkId == AdNetworkId.AppLovin)
                { 
                    status.isDisplayed = true;
                    InterstitialManager.sharedManager().reportInterstitialShown(player, placement, InterstitialManager.InterstitialSource.APPLOVIN);
                }
            }
        }

        if (string.Equals(ev, "CLICKED"))
        {
            // No placement is known here, so the click is reported with an empty placement.
            InterstitialManager.sharedManager().reportInterstitialClicked(player, string.Empty, InterstitialManager.InterstitialSource.APPLOVIN);
        }

        if (string.Equals(ev, "HIDDENINTER"))
        {
            if (onInterstitialClosed != null)
                onInterstitialClosed();
        }
    }

    

    void Start()
    {
        // Starts the repeating sliding-ad timer as soon as the component starts.
        StartShowingSlidingOffers();
    }

    /// <summary>
    /// Asks the server for an interstitial for one placement; the same data object is filled and
    /// passed to whichever callback runs.
    /// </summary>
    public void fetchInterstitial(IPlayer player, string placement, Action<InterstitialData> onSuccess, Action<InterstitialData> onFailure)
    {
        InterstitialData data = new InterstitialData();
        ServerRequest request = ServerRequest.createRequest();
        request.addField("deviceId", player.getDeviceId());
        request.addField("platform", Tools.getPlatformName());
        request.addField("model", SystemInfo.deviceModel);
        request.addField("appid", GameConfig.data.APP_ID);
        request.addField("uniquedeviceid", SystemInfo.deviceUniqueIdentifier);
        request.addField("placement", placement);
        request.sendRequest("getinterstitial.php", (www)     =>
        {
            Debug.Log("getinterstitial:" + www.text);
            JSONObject json = new JSONObject(www.text);
            if(json != null)
            {
                JSONObject interstitials = json.GetField("interstitials");
                // An empty or missing list is treated as a failure only when onFailure is given;
                // otherwise onSuccess receives data with no image URL, which ShowMelriRiaInterstitial
                // does not display.
                if (interstitials && interstitials.Count > 0)
                {
                    // Only the first interstitial in the list is used.
                    JSONObject interstitial = interstitials[0];
                    JSONObject image_url = interstitial.GetField("interstitial_image_url");
                    JSONObject ad_url = interstitial.GetField("ad_url");
                    data.ImageURL = image_url.str;
                    data.AdURL = ad_url.str;
                    data.placement = placement;
                }
                else if(onFailure != null)
                {
                    data.placement = placement;
                    onFailure(data);
                    return;
                }
            }
            if (onSuccess != null)
                onSuccess(data);
        },
           (www) =>
        {
            if (onFailure != null)
            {
                data.placement = placement;
                onFailure(data);
            }
        });
    }

    /// <summary>
    /// Replaces networksPriorityList with the server's order; unknown names are logged and skipped,
    /// so ["AppLovin","Foo","Chartboost"] yields [AppLovin, Chartboost], and a list with no valid
    /// names leaves it empty so no network is tried.
    /// </summary>
    public void getAdNetworksPriority(Action onCompletion)
    {
        ServerRequest request = ServerRequest.createRequest();
        request.addField("deviceId", player.getDeviceId());
        request.addField("platform", Tools.getPlatformName());
        request.addField("model", SystemInfo.deviceModel);
        request.addField("appid", GameConfig.data.APP_ID);
        request.addField("uniquedeviceid", SystemInfo.deviceUniqueIdentifier);
        request.sendRequest("getAdNetworksPriority.php", (www) =>
        {
            Debug.Log("getAdNetworksPriority:" + www.text);
            JSONObject json = new JSONObject(www.text);
            // No failure callback is passed to sendRequest, so onCompletion runs only after a
            // parsed response; otherwise ShowInterstitial with a refresh starts no coroutine.
            if (json)
            {
                // Cleared before parsing, so the old order is not kept even when every entry fails
                // to convert.
                this.networksPriorityList.Clear();
                JSONObject adNetworksArr = json.GetField("adNetworks");
                foreach (JSONObject item in adNetworksArr.list)
                {
                    try
                    {
                        // Enum.Parse here is case-sensitive, so "chartboost" throws
                        // ArgumentException and is skipped; a null string throws
                        // ArgumentNullException, a subclass caught by the same clause.
                        this.networksPriorityList.Add((AdNetworkId)Enum.Parse(typeof(AdNetworkId), item.str));
                    }
                    catch (ArgumentException)
                    {
                        Debug.LogError(string.Format("Failed converting the '{0}' string to AdNetworkId enum", item.str));
                    }
                }

                if (onCompletion != null)
                    onCompletion();
            }
        });
    }

    public List<MoreGamesTileData> getMoreGamesTilesList()
    {
        return this.moreGamesTiles;
    }

    /// <summary>
    /// The more-games screen needs at least one tile and a background URL; otherwise showMoreGames
    /// falls back to the link path.
    /// </summary>
    private bool hasMoreGamesData()
    {
        if (this.moreGamesTiles == null ||
            this.moreGamesTiles.Count == 0 ||
            this.moreGamesBackgroundUrl == null
            )
            return false;

        return true;
    }

    /// <summary>
    /// With prefetched data, loads the background and every tile image and hands the background to
    /// onMoreGamesLoaded; without it, reports the press and opens a URL or Chartboost more apps
    /// according to moreGamesAction.
    /// </summary>
    public void showMoreGames(Action<Texture2D> onMoreGamesLoaded)
    {
        AnalyticsManager.sharedManager().logEvent("More Games Pressed");
        if ( hasMoreGamesData() )
        {
            // Captured by the load callbacks, which set it and check it on each arrival.
            Texture2D backgroundTexture = null;
            LoadingManager.sharedManager().startLoading(35, "loading...");
            List<Texture2D> successfullyLoadedTextures = new List<Texture2D>();
            // The background and tiles load independently; the callback fires when the last of
            // them arrives.
            Action onImageLoaded = () =>
            {
                // Completion depends on every image loading; an image that never returns
                // keeps the loading indicator up and the callback is never called.
                if (backgroundTexture != null && successfullyLoadedTextures.Count == instance.getMoreGamesTilesList().Count)
                {
                    LoadingManager.instance.stopLoading();
                    onMoreGamesLoaded(backgroundTexture);
                }
            };
            // With a background and three tiles, four loads are started and onImageLoaded
            // completes only on the fourth arrival, in whatever order they come.
            CachingManager.instance.LoadImageFromCacheOrWeb(moreGamesBackgroundUrl, this, (texture, sender) =>            
            {
                backgroundTexture = texture;
                onImageLoaded();
            });

            // Tile textures are only counted, not passed on, so their arrival order does not
            // matter.
            foreach (MoreGamesTileData moreGamesTileData in instance.getMoreGamesTilesList())
            {
                CachingManager.instance.LoadImageFromCacheOrWeb(moreGamesTileData.ImageURL, this, (texture, sender) =>
                {
                    successfullyLoadedTextures.Add(texture);
                    onImageLoaded();
                });
            }
        }
        else
        {   
            // The link path reports the press with source "link" and the AdAppID from LoadAdUrl.
            reportMoreGamesPress("link", this.AdAppID);
            switch (instance.moreGamesAction)
            {
                case MoreGamesAction.OPEN_URL_ACTION:
                    Tools.openUrl(instance.adUrl);
                    break;
                case MoreGamesAction.OPEN_CHARTBOOST_MORE_APPS:
                    // Without cached more-apps content the URL opens instead; cacheMoreApps then
                    // runs in both cases so a later press can find content ready.
                    if (ChartboostSDK.Chartboost.hasMoreApps(CBLocation.Default))
                    {
                        ChartboostSDK.Chartboost.showMoreApps(CBLocation.Default);
                        Debug.Log("Chartboost show more apps called");
                        AnalyticsManager.sharedManager().logEvent("Chartboost show more apps called");
                    }
                    else
                        Tools.openUrl(instance.adUrl);
                    ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
                    break;
                default:
                    Tools.openUrl(instance.adUrl);
                    break;
            }
        }
    }  

    public void reportMoreGamesPress(string source, string app_id)
    {
        Debug.Log("More Games app_id:" + app_id);
        Dictionary<string, string> parameters = new Dictionary<string, string>()
        {
            { "source",  source},
            { "to_app_id", app_id}
        };
        AnalyticsManager.sharedManager().reportEvent(
            "MORE_GAMES",
            Reporter.makeStandardReportWithParameters(player, parameters)
        );
    }
    /// <summary>
    /// Downloads the tile list and starts each image into the cache, so showMoreGames can later
    /// load them from the cache.
    /// </summary>
    public void preFetchMoreGames(Player player)
    {        
        List<MoreGamesTileData> moreGamesData = new List<MoreGamesTileData>();
        ServerRequest request = ServerRequest.createRequest();
        request.addField("deviceId", player.getDeviceId());
        request.addField("platform", Tools.getPlatformName());
        request.addField("model", SystemInfo.deviceModel);
        request.addField("appid", GameConfig.data.APP_ID);
        request.addField("uniquedeviceid", SystemInfo.deviceUniqueIdentifier);
        request.sendRequest("getmoregames.php", (www) =>
        {
            Debug.Log("getmoregames:" + www.text);
            JSONObject json = new JSONObject(www.text);
            if(json != null)
            {
                JSONObject more_games_data = json.GetField("more_games_data");
                for (int i = 0; i < more_games_data.Count; i++)
                {
                    JSONObject tile = more_games_data[i];
                    JSONObject image_url = tile.GetField("game_image_url");
                    JSONObject game_url = tile.GetField("game_url");
                    JSONObject isWideJson = tile.GetField("isWide");
                    JSONObject app_id = tile.GetField("app_id");
                    // Null sender and callback: the load only fills the cache.
                    CachingManager.instance.LoadImageFromCacheOrWeb(image_url.str, null, null);
                    MoreGamesTileData tileData = new MoreGamesTileData();
                    tileData.GameURL = game_url.str;
                    tileData.ImageURL = image_url.str;
                    tileData.app_id = app_id.str;
                    // Only the exact string "1" makes a tile wide; any other value leaves the
                    // default.
                    if (isWideJson.str.Equals("1") )                        
                        tileData.isWide = true;
                    moreGamesData.Add(tileData);
                }
            }
            JSONObject moreGamesBackgrounds = json.GetField("more_games_background");
            if(moreGamesBackgrounds != null)
            {
                // Only the first background entry is used.
                if (moreGamesBackgrounds[0] != null) 
                {
                    string moreGamesBackground = moreGamesBackgrounds[0].str; 
                    if (moreGamesBackground != null)
                    {
                        CachingManager.instance.LoadImageFromCacheOrWeb(moreGamesBackground, this, null);
                    }
                }
            }
            // Tiles and background URL are set together at the end, so hasMoreGamesData sees both
            // from the same response.
            this.moreGamesTiles = moreGamesData;
            this.moreGamesBackgroundUrl = (moreGamesBackgrounds != null && moreGamesBackgrounds[0] != null) ? moreGamesBackgrounds[0].str : null;
        });
    }

    /// <summary>
    /// onCompletion receives the AdData even when the list is empty; ImageURL is then left unset
    /// and onSlidingIconReceived shows nothing.
    /// </summary>
    public void fetchSlidingAd(IPlayer player, Action<AdData> onCompletion)
    {
        AdData data = new AdData();
        ServerRequest request = ServerRequest.createRequest();
        request.addField("deviceId", player.getDeviceId());
        request.addField("platform", Tools.getPlatformName());
        request.addField("model", SystemInfo.deviceModel);
        request.addField("appid", GameConfig.data.APP_ID);
        request.addField("uniquedeviceid", SystemInfo.deviceUniqueIdentifier);
        request.sendRequest("getSlidingAd.php", (www) =>
        {
            Debug.Log("getSlidingAd:" + www.text);
            JSONObject json = new JSONObject(www.text);
            if (json != null)
            {
                JSONObject ads = json.GetField("ads");
                if (ads.Count > 0)
                {
                    JSONObject adJson = ads[0];
                    JSONObject image_url = adJson.GetField("ad_image_url");
                    JSONObject ad_url = adJson.GetField("ad_url");
                    JSONObject ad_duration = adJson.GetField("ad_duration");
                    data.ImageURL = image_url.str;
                    data.AdURL = ad_url.str;
                    int intDuration = 0;
                    // TryParse leaves 0 for unreadable text, so "15" sets 15 seconds while "abc",
                    // "0" or "-5" keep AdData's own default duration.
                    int.TryParse(ad_duration.str, out intDuration);
                    if (intDuration > 0)
                    {
                        data.Duration_Sec = intDuration;
                    }
                    
                }                                
            }

            if (onCompletion != null)
                onCompletion(data);
        });
    }


    /// <summary>
    /// Each of adUrl, action and app_id is applied only if the response has it, so a missing field
    /// keeps the earlier value.
    /// </summary>
    public void LoadAdUrl(IPlayer player)
    {
        ServerRequest request = ServerRequest.createRequest();
        request.addField("deviceId", player.getDeviceId());
        request.addField("platform", Tools.getPlatformName());
        request.addField("model", SystemInfo.deviceModel);
        request.addField("appid", GameConfig.data.APP_ID);
        request.addField("uniquedeviceid", SystemInfo.deviceUniqueIdentifier);
        request.sendRequest("getAdUrl.php", (www) =>
        {
            Debug.Log("getAdUrl:" + www.text);
            JSONObject json = new JSONObject(www.text);
            if (json != null)
            {
                JSONObject jsonAdUrl = json.GetField("adUrl");
                if (jsonAdUrl)
                {
                    adUrl = jsonAdUrl.str;
                }

                JSONObject jsonAction = json.GetField("action");
                if (jsonAction)
                {
                    // An action string matching neither constant leaves moreGamesAction as it was.
                    if (jsonAction.str.Equals(AdManager.OPEN_URL_ACTION_STRING))
                    {
                        moreGamesAction = MoreGamesAction.OPEN_URL_ACTION;
                    }
                    else if (jsonAction.str.Equals(AdManager.OPEN_CHARTBOOST_MORE_APPS_STRING))
                    {
                        moreGamesAction = MoreGamesAction.OPEN_CHARTBOOST_MORE_APPS;
                    }
                }

                JSONObject jsonAdId = json.GetField("app_id");
                if (jsonAdId)
                {
                    AdAppID = jsonAdId.str;
                }
            }
        });
    }


    /// <summary>
    /// shouldDisplayAds stays true from Awake until a response with the field arrives.
    /// </summary>
    public void LoadShouldDisplayAds(IPlayer player)
    {
        ServerRequest request = ServerRequest.createRequest();
        request.addField("deviceId", player.getDeviceId());
        request.addField("platform", Tools.getPlatformName());
        request.addField("model", SystemInfo.deviceModel);
        request.addField("appid", GameConfig.data.APP_ID);
        request.addField("uniquedeviceid", SystemInfo.deviceUniqueIdentifier);
        request.sendRequest("getShouldDisplayAds.php", (www) =>
        {
            Debug.Log("getShouldDisplayAds:" + www.text);
            JSONObject json = new JSONObject(www.text);
            if (json)
            {
                JSONObject jsonShowAds = json.GetField("shouldDisplayAds");
                if (jsonShowAds)
                {
                    shouldDisplayAds = jsonShowAds.b;
                }
            }
        });
    }

    /// <summary>
    /// Empty or null ImageURL means the server had no sliding ad, so nothing is shown.
    /// </summary>
    private void onSlidingIconReceived(AdData slidingData)
    {
        if (!String.IsNullOrEmpty(slidingData.ImageURL))
        {
            displaySliderAd(slidingData);
        }
    }

    #region slidingAd

    void StartShowingSlidingOffers()
    {
        isShowingSlidingAds = true;
        StartCoroutine(slidingAdTimer = SlidingAdAppearanceTimer());
    }

    public void PauseShowingSlidingOffers()
    {
        this.isShowingSlidingAds = false;
    }

    public void ContinueShowingSlidingOffers()
    {
        this.isShowingSlidingAds = true;
    }

    void StopShowingSlidingOffers()
    {
        this.isShowingSlidingAds = false;
        StopCoroutine(slidingAdTimer);
    }

    /// <summary>
    /// The loop never ends by itself; only StopCoroutine or destroying the GameObject stops it.
    /// </summary>
    IEnumerator SlidingAdAppearanceTimer()
    {
        while(true)
        {
            yield return new WaitForSeconds(SLIDING_AD_INTERVAL_REQUEST_SECONDS);
            if ( isShowingSlidingAds)
                ShowSlidingAd();
        }
    }
    
    void displaySliderAd(AdData ad)
    {
        Debug.Log("loading image for slider: " + ad.ImageURL);
        this.slidingData = ad;
        // The ad itself is passed as the load's sender so the display coroutine gets the data
        // matching this texture.
        CachingManager.instance.LoadImageFromCacheOrWeb(ad.ImageURL, ad, (texture, sender) =>
        {
            StartCoroutine(displaySliderAdRutine(texture, sender));
        });
    }

    IEnumerator displaySliderAdRutine(Texture2D texture, object sender)
    {
        // The ad comes back as the load's sender, so a second slider ad fetched before this texture
        // arrives keeps its own data.
        AdData ad = (AdData)sender;

        GameObject slidingAdPrefab = ResourceManager.sharedManager.LoadPrefab("IconSlider", resourceRequestTag);
        GameObject adInstanceGameObject = (GameObject)Instantiate(slidingAdPrefab);

        AdSlider adForSlider = adInstanceGameObject.GetComponent<AdSlider>();
        adForSlider.loadAd(texture, ad, onSlidingAdClicked);
        // The slider animates in over two seconds.
        adForSlider.ShowSlider(2f);

        InterstitialManager.sharedManager().reportSlidingAdShown(player, ad.Duration_Sec);
        
        // Hide starts after the ad's duration but at least 2.5 seconds: Duration_Sec 10 waits 10
        // seconds, Duration_Sec 1 waits 2.5.
        yield return new WaitForSeconds(Mathf.Max(2.5f, ad.Duration_Sec));

        adForSlider.hideSlider(2f);
    }

    private void ShowSlidingAd()
    {
        Debug.Log("Sliding ad called");
        instance.fetchSlidingAd(player, onSlidingIconReceived);
        InterstitialManager.sharedManager().reportSlidingAdCalled(player);
    }

    #endregion    

    /// <summary>
    /// Does nothing while the server has turned ads off; by default it refreshes the priority list
    /// first and starts the network-by-network coroutine once that list arrives.
    /// </summary>
    public void ShowInterstitial(string placement, bool refreshPriorityList = true)
    {
        Debug.Log("Show interstitial "+ placement);
        if (!this.shouldDisplayAds)
            return;

        if ( refreshPriorityList )
        {
            getAdNetworksPriority(() =>
            {
                StartCoroutine(ShowInterstitialCoroutine(placement));
            });
        }
        else
        {
            StartCoroutine(ShowInterstitialCoroutine(placement));
        }
    }

    

    /// <summary>
    /// True if any placement has an AppLovin attempt that has neither displayed nor failed.
    /// </summary>
    private bool isApplovinBeingProcessed()
    {
        foreach(InterstitialDisplayStatus status in placemntToStatusDict.Values)
        {
            if (status.networkId == AdNetworkId.AppLovin && status.isBeingProcessed)
            {
                Debug.Log("Applovin is being processed");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tries networks in priority order for one placement and stops at the first one that displays;
    /// a network that fails moves it to the next.
    /// </summary>
    IEnumerator ShowInterstitialCoroutine(String placement)
    {
        yield return new WaitForSeconds(0.1f);        

        foreach (AdNetworkId networkId in networksPriorityList)
        {
            // A fresh status per network keeps flags from the previous network from ending the new
            // attempt early.
            InterstitialDisplayStatus status = new InterstitialDisplayStatus() { networkId = networkId, isDisplayed = false, failedToLoad = false };
            // Stored before the show call, because that call's callbacks look the status up by
            // placement and may set it right away.
            placemntToStatusDict[placement] = status;
            networkToDelegateDict[networkId](placement);
            Debug.Log("Are ads displayed on network "+networkId +" :"+status.isDisplayed);
            // Polled every 0.1 seconds until a callback sets either flag.
            while(status.isBeingProcessed)
            {
                yield return new WaitForSeconds(0.1f);
            }
            Debug.Log(status.failedToLoad ? "Ad did fail to load on network "+ networkId :"Ad request is successfull  on network " + networkId);
            if (status.isDisplayed)
            {
                Debug.Log("Ad is displayed");
                break;
            }
        }
    }

    private void ShowApplovinInterstital(string placement)
    {
        AppLovin.ShowInterstitial();        
        InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.APPLOVIN);
    }

    private void ShowChartboostInterstitial(string placement)
    {
        // The Chartboost display and fail handlers look the status up by the location's ToString,
        // which has to equal this placement string.
        ChartboostSDK.Chartboost.showInterstitial(CBLocation.locationFromName(placement));        
        InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.CHARTBOOST);
    }

    private void ShowMelriRiaInterstitial(string placement)
    {
        instance.fetchInterstitial(player, placement, (InterstitialData data) =>
        {
            // With no image URL the network counts as failed, so ShowInterstitialCoroutine tries
            // the next one.
            if (!string.IsNullOrEmpty(data.ImageURL))
            {                
                displayAd(data);
                // Marked displayed as soon as the image load begins, before the texture reaches
                // onShowNetworkInterstital.
                placemntToStatusDict[placement].isDisplayed = true;
            }
            else
                placemntToStatusDict[placement].failedToLoad = true;
        }, (InterstitialData data) =>
        {
            placemntToStatusDict[placement].failedToLoad = true;
        });

        InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.MELRIRIA);
    }

    public void openSalePromo()
    {
        // Days counts whole days, so a promo loaded 23 hours ago gives 0 and is skipped, while 25
        // hours gives 1 and reloads.
        if (DateTime.Now.Subtract(openPromoTime).Days >= 1)
        {
            // An existing SalePromoScreen in the scene means the promo is already open, so no new
            // load starts.
            SalePromoScreen screen = (SalePromoScreen)FindObjectOfType(typeof(SalePromoScreen));
            if (screen)
            {
                Debug.Log ("Trying to open sale promo: sale promo already open");
                return;
            }
            LoadPromoImageFromURL(_saleImgUrl);
        }
    }

    private void onSlidingAdClicked()
    {
        InterstitialManager.sharedManager().reportSlidingAdClicked(player);
    }
    
    private void LoadPromoImageFromURL(string imageUrl)
    {
        Debug.Log("Start loading image: " + imageUrl);
        CachingManager.instance.LoadImageFromCacheOrWeb(imageUrl, this, (texture, sender) =>
        {
            // With no subscriber or a zero time scale the promo is not shown.
            if (onSalePromoDisplay != null)
            {
                if (Time.timeScale > 0f)
                {
                    onSalePromoDisplay(texture);
                }
            }
            // Set even when the promo was not shown, so the next attempt waits another day.
            openPromoTime = DateTime.Now;
        });
    }

    private void displayAd(InterstitialData ad)
    {
        Debug.Log("loading image: " + ad.ImageURL);
        // The image is shown only if someone subscribes to onShowNetworkInterstital and the game
        // is not paused when it arrives.
        CachingManager.instance.LoadImageFromCacheOrWeb(ad.ImageURL, this, (texture, sender) =>
        {
            if (onShowNetworkInterstital != null)
            {
                if (Time.timeScale > 0f)
                {
                    onShowNetworkInterstital(texture, ad);
                }
            }
        });
    }

    
    
    /// <summary>
    /// The Chartboost events are static, so removing these stored handlers keeps the SDK from
    /// calling into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        Chartboost.didClickInterstitial -= onChartboostClick;
        Chartboost.didDisplayInterstitial -= onChartboostDisplay;
        Chartboost.didDismissInterstitial -= onChartboostDismiss;
        Chartboost.onPause -= onChartboostPause;
        Chartboost.didFailToLoadInterstitial -= onChartboostFail;
    }

    #region compatibility
    void OnDisable()
    {
    }
    #endregion
}
}
