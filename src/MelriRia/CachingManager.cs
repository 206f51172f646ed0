/*
 * Loads images by URL in a coroutine. It reads from a file under persistentDataPath when one
 * exists; otherwise it downloads with WWW, saves the texture as PNG and hands it on. Concurrent
 * requests for one URL are merged: the first does the work, later ones only queue their callback
 * and sender, and completeAllPending delivers to every queued caller before removing the entry.
 * The instance property creates a hosting GameObject on first use, and Awake and Start make
 * whichever component is live the shared instance.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
namespace MelriRia {
	public class CachingManager : MonoBehaviour {

		/***
		 * ************************************************************ singelton ************************************************************
		 * */
		private static CachingManager sharedInstance;

		/**
		 * This Dictionary will hold all downloads to avoid duplicated requests
		 * */
		private Dictionary<string, CachingManagerDownloadRequests> _requests = new Dictionary<string, CachingManagerDownloadRequests>();

		/// <summary>
		/// Creates the manager on first access; SharedCachingManager, by contrast, returns null
		/// until one exists.
		/// </summary>
		public static CachingManager instance {
			get {
				if (sharedInstance == null) {
					sharedInstance = CachingManager.Create();
				}
				return sharedInstance;
			}
		}

		static public CachingManager SharedCachingManager() {
			return sharedInstance;
		}

		void Start(){
			sharedInstance = this;
		}

		// Use this for initialization
		void Awake(){
			sharedInstance = this;
		}
	
		public void LoadImageFromCacheOrWeb(string imageURL, object sender, Action<Texture2D, object> onComplete){
			StartCoroutine(LoadImageFromCacheOrWebRoutine(imageURL, sender, onComplete));
		}

		public IEnumerator LoadImageFromCacheOrWebRoutine(string imageURL, object sender, Action<Texture2D, object> onComplete){
			// Checking and registering the URL together means only the first caller loads it;
			// later callers return at once and are served by completeAllPending.
			lock(this) {
				CachingManagerDownloadRequests requests = null;
				if (_requests.ContainsKey(imageURL)) {
					_requests.TryGetValue(imageURL,out requests);
					requests.actions.Add(onComplete);
					requests.sender.Add(sender);
					// if we already have this request we'll wait for the image to download and
					// get it from the callback
					yield break;
				}else{
					// if request for image path is not exist than we create one 
					requests = new CachingManagerDownloadRequests();
					requests.actions.Add(onComplete);
					requests.sender.Add(sender);
					_requests.Add(imageURL,requests);
				}
			}
			/**
			 * Try to find if the image is already on disk
			 * if the asset is not found on disk start the download
			 * */
			Debug.Log("persistent Data Path: " + Application.persistentDataPath);
			// The cache file name is "asset" followed by the URL string's hash code.
			if(File.Exists(Application.persistentDataPath + "/asset"+imageURL.GetHashCode())) {
				// A cached image loads synchronously, so pending callers are completed in the same
				// frame.
				Texture2D texture = LoadImageFromCache(Application.persistentDataPath + "/asset"+imageURL.GetHashCode());
				completeAllPending(texture,imageURL);
			}else{
				string id = "asset"+imageURL.GetHashCode();
				string savePath = Application.persistentDataPath + "/" + id;
				WWW downloader = new WWW(imageURL);
				yield return downloader;
				Texture2D texture = downloader.texture;
				// A failed download is handed on but not cached, so a later load tries again.
				if(downloader.error != null) {
					completeAllPending(texture, imageURL);
					yield break;
				}
				// The texture is re-encoded, so the cached file is always PNG regardless of the
				// downloaded format.
				byte[] imageBytes = texture.EncodeToPNG();
				using(var fileStream = new FileStream(savePath, FileMode.Create))
				{
					using(var writer = new BinaryWriter(fileStream))
					{
						// A failed write is only logged, and the texture is still delivered below.
						try
						{
							writer.Write(imageBytes);
						}
						catch(IOException)
						{
							Debug.Log("Cache Manager failed writing to memory, will return texture without save it");
						}
					}
				}
				completeAllPending(texture, imageURL);
			}
		}
		
		/// <summary>
		/// FileMode.Open throws when the file is absent, which is why the caller checks File.Exists
		/// first. LoadImage replaces the 4x4 placeholder's size and pixels with the decoded image.
		/// </summary>
		public Texture2D LoadImageFromCache(string path) {
			using(var inputFile = new FileStream(path, FileMode.Open)) {
				var binaryReader = new BinaryReader(inputFile);
				try {
					var fileInfo = new FileInfo(path);
					byte[] bytes = binaryReader.ReadBytes((int)fileInfo.Length);
					var tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
					tex.LoadImage(bytes);
					return tex;
				}
				finally {
					if(binaryReader != null) ((IDisposable)binaryReader).Dispose();
				}
			}
		}
		
		/// <summary>
		/// Callbacks and senders are parallel lists paired by index, so each callback receives the
		/// sender that queued it. Null callbacks are skipped, and the entry is removed only after
		/// all callbacks have run.
		/// </summary>
		private void completeAllPending(Texture2D texture, string imageURL){
			lock(this){
				CachingManagerDownloadRequests requests = null;
				_requests.TryGetValue(imageURL, out requests);
				for(int i=0;i<requests.actions.Count;++i){
					if(requests.actions[i] != null){
						requests.actions[i](texture,requests.sender[i]);
					}
				}
				_requests.Remove(imageURL);
			}
		}

		/**
		 * ****************************************************** FACTORY ***************************************************************** */
		private static CachingManager Create() {
			// Supports lazy creation through the instance property when no manager exists in the
			// scene.
			GameObject hostingGameObject = new GameObject ("Caching Manager");
			return hostingGameObject.AddComponent<CachingManager> ();
		}
	}

	/// <summary>
	/// Entry i of sender belongs to entry i of actions, so both lists must always be appended
	/// together.
	/// </summary>
	public class CachingManagerDownloadRequests{
		public List<object> sender = new List<object>();
		public List<Action<Texture2D, object>> actions = new List<Action<Texture2D, object>>();
	}
}
