// Stand-in for UnityEngine (Unity 4.x): Application, RuntimePlatform, SystemInfo, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;

		/// <summary>
		/// This is always Android in this stub, whatever the machine; Unity reports the platform it
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static bool isPlaying {
			get { return true; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath {
			get { return EngineHost.DataPath; }
		}

		/// <summary>
		/// The URL is only recorded and printed here; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) {
			EngineHost.OpenedUrls.Add(url);
			Console.WriteLine("OpenURL " + url);
		}

		// No scenes are built: the host reads the request.
		public static void LoadLevel(string name) {
			EngineHost.LevelRequested = name;
		}

		/// <summary>
		/// This only sets a flag for the host, and execution carries on; Unity closes the player.
		/// </summary>
		public static void Quit() {
			EngineHost.QuitRequested = true;
		}

		// Debug calls the registered handler for every message.
		public static void RegisterLogCallback(LogCallback handler) {
			logCallback = handler;
		}
	}

	public static class SystemInfo {
		public static string deviceModel {
			get { return Environment.MachineName; }
		}

		public static string operatingSystem {
			get { return RuntimeInformation.OSDescription; }
		}

		public static string deviceUniqueIdentifier {
			get {
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	// Kept in <persistentDataPath>/PlayerPrefs.json as key -> [type, value]; read on first use, written on every Set and Save.
	public static class PlayerPrefs {
		static Dictionary<string, string[]> prefs;
		static string loadedFrom;

		static string FilePath {
			get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, string[]> Prefs {
			get {
				string file = FilePath;
				if (prefs == null || loadedFrom != file) {
					prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) : new Dictionary<string, string[]>();
					loadedFrom = file;
				}
				return prefs;
			}
		}

		internal static void Forget() {
			prefs = null;
		}

		public static bool HasKey(string key) {
			return Prefs.ContainsKey(key);
		}

		public static int GetInt(string key) {
			string[] v;
			return Prefs.TryGetValue(key, out v) && v[0] == "int" ? int.Parse(v[1]) : 0;
		}

		public static string GetString(string key) {
			string[] v;
			return Prefs.TryGetValue(key, out v) && v[0] == "string" ? v[1] : "";
		}

		public static void SetInt(string key, int value) {
			Prefs[key] = new[] { "int", value.ToString() };
			Save();
		}

		public static void SetString(string key, string value) {
			Prefs[key] = new[] { "string", value };
			Save();
		}

		public static void Save() {
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}
}
