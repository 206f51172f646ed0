/*
 * Loads game assets for stages, either from downloaded or cached asset bundles or from Resources,
 * and keeps the device language in step with SmartLocalization. Awake publishes the instance
 * through sharedManager. DownloadStage asks the server for a stage's bundle URL, or opens a cached
 * file. loadAssetBundle stores the bundle in bundleDictionary and reports progress and completion
 * through the two events. stageDownloads holds stages in flight so the same stage is not requested
 * twice. LoadPrefab and LoadSound look in the stage's bundle first, then in Resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriRia;
using SmartLocalization;
using UnityEngine;

public class ResourceManager : MonoBehaviour {
	public List<string> extraPrefabNames;
	public string debugLocal;
	public EventHandler onLanguageChange;
    
	/// <summary>
	/// Maps English names of system languages to the codes passed to LanguageManager; names not
	/// listed fall back to "en" in getLanguageCode.
	/// </summary>
	private Dictionary<string, string> languageCodes;
    /// <summary>
    /// Names of stages whose server download has started and not finished; every completion or
    /// failure path of a server download removes the name again.
    /// </summary>
    private List<string> stageDownloads;
    /// <summary>
    /// Stage name to loaded bundle; an entry here is what makes a versioned stage available and
    /// what the loaders search first.
    /// </summary>
    private Dictionary<string, AssetBundle> bundleDictionary;
    private IEnumerator internetConnectionTestCoroutine;
    private static ResourceManager sharedInstance;

    public enum ConnectionStatus { Connected, Disconnected };
    /// <summary>
    /// Written after each ping by the connection test coroutine; Connected is also the value
    /// assumed when a test starts.
    /// </summary>
    private ConnectionStatus _connectionStatus;
    bool _isConnectionTestRunning;
    
	public event Action<string, float> onDownloadProgressChange;
    
	public event Action<string, DownloadCompletionInfo> onDownloadCompleted;

    #region Public Structs & Enums
	public struct DownloadCompletionInfo
	{
		public string stageName;
		public bool localDownload;		//if it comes from the file system as opposed to the server
		public DownloadCompletionResult result;
	}
	
	public enum DownloadCompletionResult
	{
		DownloadSucceeded,
		DownloadFailed,
	}
	#endregion
    
	/// <summary>
	/// Returns the instance set in Awake; it is null until some ResourceManager has awoken, and the
	/// most recently awoken one wins if several exist.
	/// </summary>
	public static ResourceManager sharedManager
	{
		get{
			return sharedInstance;
		}
	}
    
    /// <summary>
    /// The dictionaries and list are built in the constructor, so they exist before Awake or any
    /// other method runs.
    /// </summary>
    public ResourceManager()
    {
        Dictionary<string, string> langDict = new Dictionary<string, string>();
        langDict.Add("English", "en");
        langDict.Add("Spanish", "es");
        langDict.Add("German", "de");
        langDict.Add("French", "fr");
        langDict.Add("Italian", "it");
        langDict.Add("Russian", "ru");
        langDict.Add("Turkish", "tr");
        langDict.Add("Portuguese", "pt-BR");
        this.languageCodes = langDict;

        this.stageDownloads = new List<string>();
        this.bundleDictionary = new Dictionary<string, AssetBundle>();
    }
    
    void Awake()
    {
        sharedInstance = this;
    }
    
    // Update is called once per frame
    void Update () {
		// Runs every frame: maps the system language name to a code and switches language only
		// when that code is supported and differs from the loaded one, raising onLanguageChange
		// once per switch. For example, "Portuguese" gives "pt-BR", and an unlisted name gives
		// "en".
		string languageToSet = this.getLanguageCode(LanguageManager.Instance.GetSystemLanguageEnglishName());
		if(LanguageManager.Instance.IsLanguageSupported(languageToSet))
		{
			if(LanguageManager.Instance.LoadedLanguage != languageToSet)
			{
				LanguageManager.Instance.ChangeLanguage(languageToSet);
				Debug.Log ("changed language to:" + languageToSet);
				if(this.onLanguageChange != null)
				{
					onLanguageChange(this, EventArgs.Empty);
				}
			}
		}
	}

    /// <summary>
    /// Starts the ping loop unless it is already running; the coroutine sets the running flag
    /// before its first yield, so the flag is already true when StartCoroutine returns.
    /// </summary>
    private void StartInternetConnectionTest()
    {
        if(!this._isConnectionTestRunning)
        {
            this._connectionStatus = ConnectionStatus.Connected;
            this.internetConnectionTestCoroutine = InternetConnectionTestCoroutine();
            StartCoroutine(this.internetConnectionTestCoroutine);
        }
    }
    
    private void StopInternetConnectionTest()
    {
        if(this._isConnectionTestRunning)
        {
            StopCoroutine(this.internetConnectionTestCoroutine);
            this._isConnectionTestRunning = false;
        }
    }
    
    /// <summary>
    /// Pings the fixed destination repeatedly and waits up to maxWait seconds of game time for each
    /// ping; a ping that is not done in time marks Disconnected. The loop ends once
    /// StopInternetConnectionTest clears the running flag.
    /// </summary>
    IEnumerator InternetConnectionTestCoroutine()
    {
        string destination = "8.8.8.8";
        float maxWait = 5.0f;
        Debug.Log ("InternetConnectionTestCoroutine started");
        this._isConnectionTestRunning = true;
        while(this._isConnectionTestRunning)
        {
            Ping ping = new Ping(destination);
            float startTime = Time.time;
            
            float deltaTime = 0;
            // Checking the running flag here lets a stop request end the wait without waiting out
            // the full five seconds.
            while(!ping.isDone && deltaTime < maxWait && this._isConnectionTestRunning)
            {
                deltaTime = Time.time - startTime;
                yield return null;
            }
            
            this._connectionStatus = (ping.isDone) ? ConnectionStatus.Connected : ConnectionStatus.Disconnected;
            yield return null;
        }
    }
    
	private string getLanguageCode(string languageName)
	{
		string lang = "en";
		if(this.languageCodes.ContainsKey(languageName))
		{
			lang = languageCodes[languageName];
		}
		return lang;
	}
	
    public bool isStageAvailable(string stageName)
    {
        var config = this.getStageConfiguration(stageName);
        // Stages with version 0 count as always available; versioned stages count only once their
        // bundle is in bundleDictionary.
        if (config.version > 0)
        {
            if (this.bundleDictionary.ContainsKey(stageName) == false)
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Linear search over the configured stages, returning null when no stage has that name.
    /// </summary>
    StageConfiguration getStageConfiguration(string stageName)
    {
        foreach (var stage in GameConfig.data.STAGE_CONFIGURATIONS)
        {
            if(stage.name == stageName) { return stage; }
        }
        return null;
    }

    /// <summary>
    /// A download is needed when this version's bundle is not in Unity's cache, or when the version
    /// saved in PlayerPrefs after the last successful load differs. For example, config version 3
    /// with a saved 2 needs a download even if it is cached.
    /// </summary>
    public bool needToDownloadStage(string stageName)
    {
        var config = getStageConfiguration(stageName);
        int version = 0;
        if(PlayerPrefs.HasKey(stageName + "Version"))
        {
            version = PlayerPrefs.GetInt(stageName + "Version");
        }
        return ((!Caching.IsVersionCached(stageName + ".unity3d", config.version)) || (version != config.version));
    }

    public bool isStageDownloadInProgress(string stageName)
    {
        return this.stageDownloads.Contains(stageName);
    }

    public void DownloadStage(string stageName, MelriRia.IPlayer player)
    {
        // Returns early to avoid starting a second download of the same stage or reloading a stage
        // that is already loaded.
        if(this.isStageDownloadInProgress(stageName) || this.isStageAvailable(stageName))
        {
            Debug.Log("Stage Already downloading or is Available");
            return;
        }
        
        
		StageConfiguration config = this.getStageConfiguration(stageName);
		var needsDownload = this.needToDownloadStage(stageName);

        if(needsDownload)
        {        
            // Only configured, versioned stages are fetched from the server; the stage is marked
            // in flight before the request so that repeat calls return early.
            if (config.name == stageName && config.version != 0)
            {
                this.stageDownloads.Add(stageName);
                ServerRequest req = ServerRequest.createRequest();
                req.addField("stage", stageName);
                req.addField("stage_version", config.version);
                req.addField("platform", Tools.getPlatformName());
                req.addField("app_version", GameConfig.data.APP_VERSION);
                req.sendRequest("getupdates.php", delegate(WWW versions) {

                    JSONObject obj = new JSONObject(versions.text);
                    
                    // The reply must carry a url field; without one, the in-flight mark is cleared
                    // and a failure is reported.
                    if (obj.GetField ("url"))
                    {
                        string downloadURL = obj.GetField ("url").str;
                        Debug.Log ("downloadURL=" + downloadURL);
                        
                        StartCoroutine (loadAssetBundle (downloadURL, stageName, config.version));
                    }
                    else
                    {
                        this.stageDownloads.Remove(stageName);
                        onDownloadCompleted(stageName, new DownloadCompletionInfo { stageName = stageName, localDownload = false, result = DownloadCompletionResult.DownloadFailed });
                    }
                },
                delegate(WWW www) {
                    // On a request error, the in-flight mark is cleared and a server failure is
                    // reported, so a later DownloadStage call can retry.
                    this.stageDownloads.Remove(stageName);
                    DownloadCompletionInfo completionInfo = new DownloadCompletionInfo();
                    completionInfo.stageName = stageName;
                    completionInfo.localDownload = false;
                    completionInfo.result = DownloadCompletionResult.DownloadFailed;
                    onDownloadCompleted(stageName, completionInfo);
                });
            }
        }
        else
        {
            // The stage's bundle is already cached, so it is loaded from the file named after the
            // stage under persistentDataPath.
            StartCoroutine (loadAssetBundle (stageName + ".unity3d", stageName, config.version, true));
        }
	}
    
    public void UnloadStage(string stageName)
    {
        if (this.bundleDictionary.ContainsKey(stageName))
        {
            this.bundleDictionary[stageName].Unload(true);
            this.bundleDictionary.Remove(stageName);
        }
    }

    /// <summary>
    /// Server downloads go through Unity's versioned cache and report progress; local loads read a
    /// file directly. Both paths end by raising onDownloadCompleted.
    /// </summary>
    IEnumerator loadAssetBundle(string url, string name, int version, bool localDownload = false)
    {        
        if(!localDownload){
            DownloadCompletionInfo completionInfo = new DownloadCompletionInfo();
            completionInfo.stageName = name;
            completionInfo.localDownload = localDownload;
            
            // LoadFromCacheOrDownload uses the version to decide whether a cached copy can be
            // reused.
            WWW www = WWW.LoadFromCacheOrDownload(url, version);
            yield return (www);
            
            float startTime = Time.time;
            float deltaTime = 0;
            float lastProgress = 0;
            float earlyOutTime = 3.0f;
            
            // Progress is polled for at most earlyOutTime seconds, or until it reaches 1, and
            // onDownloadProgressChange is raised only when the value changes.
            while (deltaTime < earlyOutTime && lastProgress < 1)
            {
                deltaTime = Time.time - startTime;
                
                if(www.progress != lastProgress)
                {
                    onDownloadProgressChange.Invoke(name, www.progress);
                    lastProgress = www.progress;
                }
                
                yield return null;
            }
            
            
            // A download error or a missing bundle reports failure, releases the request and
            // clears the in-flight mark before the coroutine ends.
            if (www.error != null || www.assetBundle == null)
            {
                if(!localDownload){
                    completionInfo.result = DownloadCompletionResult.DownloadFailed;
                    onDownloadCompleted(name, completionInfo);
                    www.Dispose ();
                    this.stageDownloads.Remove(name);                
                }
                yield break;
            }
            Debug.Log(url + " Downloaded and Cached "+name+" : "+www.assetBundle);

            Debug.Log ("AssetBundle: " + (www.assetBundle == null ? "null" : "no null"));
            PlayerPrefs.SetInt(name + "Version", version);	//it's really delicate as we use only the cached version to know it's been successful
            // Storing the bundle is what makes isStageAvailable true for a versioned stage and
            // lets the loaders find its assets.
            this.bundleDictionary[name] = www.assetBundle;
            
            yield return null;
            
            if(!localDownload){
                this.stageDownloads.Remove(name);
                completionInfo.result = DownloadCompletionResult.DownloadSucceeded;
                onDownloadCompleted(name, completionInfo);
            }
            www.Dispose ();	//clean up.
        }
        else
        {
            if(!Caching.expirationDelay.Equals(0))
            {
                Caching.expirationDelay = 0;
            }

            // Reads the bundle asynchronously and polls once per frame until the read is done.
            var task = AssetBundle.CreateFromFileAsync(Application.persistentDataPath + "/" +url);
            while(task.isDone == false)
            {
                yield return null;
            }

            // A failed read leaves bundleDictionary unchanged; completion is reported either way,
            // and this path never touches stageDownloads.
            if (task.assetBundle != null)
                this.bundleDictionary[name] = task.assetBundle;
            onDownloadCompleted(name, new DownloadCompletionInfo { stageName = name, localDownload = true, result = task.assetBundle != null ? DownloadCompletionResult.DownloadSucceeded : DownloadCompletionResult.DownloadFailed });
        }
	}
	
	/// <summary>
	/// Lookup order is the bundle registered under requestTag, then Resources at requestTag/name,
	/// then Resources at name; it returns null and logs an error only when all three miss.
	/// </summary>
	public GameObject LoadPrefab(string name, string requestTag)
	{
        if(this.bundleDictionary.ContainsKey(requestTag))
        {
            AssetBundle bundle = this.bundleDictionary[requestTag];
            var bundleAsset = bundle.Load(name, typeof(GameObject)) as GameObject;
            if(bundleAsset != null) { return bundleAsset; }
        }

		string path = requestTag + "/" + name;
		GameObject asset = Resources.Load (path) as GameObject;
		if (asset != null) { return asset; }
		asset = Resources.Load (name) as GameObject;
		if (asset == null) {
			Debug.LogError ("could not find prefab: " + name);
		}
		return asset;
	}


	/// <summary>
	/// Uses the same three-step lookup as LoadPrefab, typed for AudioClip.
	/// </summary>
	public AudioClip LoadSound(string name, string requestTag)
	{
		if(this.bundleDictionary.ContainsKey(requestTag))
		{
			AssetBundle bundle = this.bundleDictionary[requestTag];
			var bundleAsset = bundle.Load (name, typeof(AudioClip)) as AudioClip;
			if(bundleAsset != null) { return bundleAsset; }
		}

		string path = requestTag + "/" + name;
		AudioClip asset = Resources.Load (path) as AudioClip;
		if(asset != null) { return asset; }
		asset = Resources.Load (name) as AudioClip;
		if(asset == null) {
			Debug.LogError ("could not find audio clip: " + name);
		}
		return asset;
	}
	
	/// <summary>
	/// Unlike the other loaders, this checks only Resources at requestTag/name, with no bundle or
	/// root fallback.
	/// </summary>
	public TextAsset LoadTextAsset (string name, string requestTag)
    {
        string path = requestTag + "/" + name;
		TextAsset asset = Resources.Load (path) as TextAsset;
		if (asset == null) {
			Debug.LogError ("could not find xml: " + path);
		}
		return asset;
	}
}
