// Stand-in for UnityEngine (Unity 4.x): WWW, WWWForm (HTTP through HttpClient), AssetBundle, AssetBundleCreateRequest, AsyncOperation, Caching, Ping.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>
	/// Imitates Unity's web and bundle classes on .NET. A WWW starts its fetch when it is
	/// constructed: it reads file URLs from disk and sends other URLs through one shared
	/// HttpClient, as a GET or, with a form, as a URL-encoded POST. LoadFromCacheOrDownload reads
	/// or fills the cache file that Caching names. Bundles are zip archives read from those bytes
	/// or from a file, and Ping wraps the .NET ping.
	/// </summary>
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient();

		readonly Task task;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		byte[] data = new byte[0];
		string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form) {
			this.url = url;
			task = Fetch(form, null);
		}

		WWW(string url, string cacheFile) {
			this.url = url;
			task = Fetch(null, cacheFile);
		}

		public string url { get; private set; }

		// Game time moves by fixed steps much faster than the wall clock: a poll waits (up to 10 s) for the
		// reply, so it lands on the first frame that looks and runs repeat.
		public bool isDone {
			get { return task.Wait(TimeSpan.FromSeconds(10)); }
		}

		public float progress {
			// Only 0 or 1 here, unlike Unity, which reports the fraction downloaded.
			get { return isDone ? 1f : 0f; }
		}

		public string error {
			get { return isDone ? failure : null; }
		}

		public byte[] bytes {
			get { return isDone ? data : new byte[0]; }
		}

		public string text {
			get { return isDone ? System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : ""; }
		}

		public Texture2D texture {
			get {
				var tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public AssetBundle assetBundle {
			get {
				if (bundle == null && isDone && failure == null) {
					bundle = AssetBundle.FromBytes(data);
				}
				return bundle;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) {
			return new WWW(url, Caching.FileFor(url, version));
		}

		public void Dispose() {
			cancel.Cancel();
		}

		async Task Fetch(WWWForm form, string cacheFile) {
			try {
				if (cacheFile != null && File.Exists(cacheFile)) {
					data = await File.ReadAllBytesAsync(cacheFile);
					return;
				}
				var uri = new Uri(url);
				if (uri.IsFile) {
					data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
				} else {
					HttpResponseMessage response;
					if (form == null) {
						response = await client.GetAsync(uri, cancel.Token);
					} else {
						response = await client.PostAsync(uri, new FormUrlEncodedContent(form.fields), cancel.Token);
					}
					data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!response.IsSuccessStatusCode) {
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
				}
				if (cacheFile != null) {
					Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
					await File.WriteAllBytesAsync(cacheFile, data);
					// A copy by its plain file name, where the game loads a stage it has already downloaded.
					await File.WriteAllBytesAsync(Path.Combine(EngineHost.DataPath, Path.GetFileNameWithoutExtension(cacheFile)), data);
				}
			} catch (Exception e) {
				failure = e.Message;
			}
		}
	}

	public class AsyncOperation : YieldInstruction {
		public virtual bool isDone {
			// Always true in this stub, unlike Unity, where it turns true only when the operation
			// ends.
			get { return true; }
		}

		public virtual float progress {
			get { return isDone ? 1f : 0f; }
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation {
		readonly Task<AssetBundle> task;

		internal AssetBundleCreateRequest(Task<AssetBundle> task) {
			this.task = task;
		}

		// Like WWW.isDone: a poll waits (up to 10 s) for the load, so it lands on the first frame that looks and runs repeat.
		public override bool isDone {
			get { return task.Wait(TimeSpan.FromSeconds(10)); }
		}

		public AssetBundle assetBundle {
			get { return isDone ? task.Result : null; }
		}
	}

	// A bundle is a zip archive of files laid out like Resources/ (views, text, sounds, images); assets are found by file name.
	public class AssetBundle : Object {
		Dictionary<string, List<KeyValuePair<string, byte[]>>> files = new Dictionary<string, List<KeyValuePair<string, byte[]>>>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static AssetBundle FromBytes(byte[] data) {
			try {
				var bundle = new AssetBundle();
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read)) {
					foreach (var entry in zip.Entries.Where(e => e.Name != "")) {
						var ms = new MemoryStream();
						using (var s = entry.Open()) {
							s.CopyTo(ms);
						}
						string key = Path.GetFileNameWithoutExtension(entry.Name);
						if (!bundle.files.ContainsKey(key)) {
							bundle.files[key] = new List<KeyValuePair<string, byte[]>>();
						}
						bundle.files[key].Add(new KeyValuePair<string, byte[]>(entry.FullName, ms.ToArray()));
					}
				}
				return bundle;
			} catch (InvalidDataException) {
				Debug.LogError("not an asset bundle");
				return null;
			}
		}

		public static AssetBundleCreateRequest CreateFromFileAsync(string path) {
			return new AssetBundleCreateRequest(Task.Run(() => File.Exists(path) ? FromBytes(File.ReadAllBytes(path)) : null));
		}

		public Object Load(string name, Type type) {
			List<KeyValuePair<string, byte[]>> entries;
			if (files == null || !files.TryGetValue(name, out entries)) {
				return null;
			}
			foreach (var entry in entries.OrderBy(e => Assets.Rank(Path.GetExtension(e.Key)))) {
				Object asset;
				if (!loaded.TryGetValue(entry.Key, out asset) || asset == null) {
					asset = Assets.FromBytes(name, Path.GetExtension(entry.Key), entry.Value, entry.Key);
					if (asset == null) {
						continue;
					}
					loaded[entry.Key] = asset;
				}
				Object typed = Assets.As(asset, type);
				if (typed != null) {
					return typed;
				}
			}
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects) {
			files = null;
			if (unloadAllLoadedObjects) {
				foreach (var asset in loaded.Values) {
					Object.DestroyImmediate(asset);
				}
			}
			loaded.Clear();
		}
	}

	// Downloaded bundles are kept in <persistentDataPath>/Cache/<file name of the URL>.<version>, and by their file name in
	// <persistentDataPath>.
	public static class Caching {
		/// <summary>
		/// Never read in this stub, so nothing expires, unlike Unity, which deletes bundles left
		/// unused for that many seconds.
		/// </summary>
		public static int expirationDelay { get; set; } = 12960000;

		public static bool IsVersionCached(string url, int version) {
			return File.Exists(FileFor(url, version));
		}

		internal static string FileFor(string url, int version) {
			string name = url.Split('?')[0].TrimEnd('/');
			name = name.Substring(name.LastIndexOf('/') + 1);
			return Path.Combine(EngineHost.DataPath, "Cache", name + "." + version);
		}
	}

	public sealed class Ping {
		readonly Task<System.Net.NetworkInformation.PingReply> task;

		public Ping(string address) {
			task = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 5000);
		}

		public bool isDone {
			get { return task.IsCompletedSuccessfully && task.Result.Status == System.Net.NetworkInformation.IPStatus.Success; }
		}

		public int time {
			get { return isDone ? (int)task.Result.RoundtripTime : -1; }
		}
	}
}
