// Stand-in for UnityEngine (Unity 4.x): the host's paths and requests (Resources folder, data folder, quit, opened URLs, level loads).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static partial class EngineHost {
		static string resourcesPath, dataPath;

		public static bool QuitRequested;
		public static List<string> OpenedUrls = new List<string>();
		public static string LevelRequested;

		public static string ResourcesPath {
			get {
				if (resourcesPath == null) {
					resourcesPath = Environment.GetEnvironmentVariable("GAME_RESOURCES");
					if (string.IsNullOrEmpty(resourcesPath)) {
						resourcesPath = FindResourcesUp(Directory.GetCurrentDirectory()) ?? FindResourcesUp(AppContext.BaseDirectory);
					}
				}
				return resourcesPath;
			}
			set { resourcesPath = value; }
		}

		public static string DataPath {
			get {
				if (dataPath == null) {
					dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath)) {
						dataPath = Path.Combine(Directory.GetCurrentDirectory(), ".gamedata");
					}
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		// Reset: loaded assets are forgotten, PlayerPrefs are read again from their file, the host's requests are cleared.
		static partial void OnReset() {
			Resources.ClearCache();
			PlayerPrefs.Forget();
			Application.logCallback = null;
			QuitRequested = false;
			OpenedUrls.Clear();
			LevelRequested = null;
		}

		static string FindResourcesUp(string dir) {
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent) {
				if (d.Name == "Resources") {
					return d.FullName;
				}
				string sub = Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(sub)) {
					return sub;
				}
			}
			return null;
		}
	}
}
