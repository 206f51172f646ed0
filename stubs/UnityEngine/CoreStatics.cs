// Stand-in for UnityEngine (Unity 4.x): Time, Input, KeyCode, Debug, LogType, Screen, SleepTimeout, Random.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	// Game time moves by EngineHost.FrameTime (scaled by timeScale) each frame, not by the wall clock.
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get { return EngineHost.FrameTime * timeScale; } }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Reset() {
			time = 0f;
			timeScale = 1f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}

	// Keys and buttons pressed through EngineHost.PressKey/PressMouseButton are down during the next frame.
	public static class Input {
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		internal static readonly HashSet<int> pendingButtons = new HashSet<int>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<int> buttonsDown = new HashSet<int>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

		internal static void BeginFrame() {
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
			buttonsDown.Clear();
			buttonsDown.UnionWith(pendingButtons);
			pendingButtons.Clear();
		}

		internal static void Reset() {
			pendingKeys.Clear();
			pendingButtons.Clear();
			keysDown.Clear();
			buttonsDown.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Menu = 319
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	// Writes to standard output (warnings and errors prefixed with their LogType).
	public static class Debug {
		// A development build: GAME_DEBUG_BUILD=1; a release build otherwise.
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1"; } }

		public static void Log(object message) { EngineHost.Log(Text(message), LogType.Log, null); }

		public static void LogWarning(object message) { EngineHost.Log(Text(message), LogType.Warning, null); }

		public static void LogError(object message) { EngineHost.Log(Text(message), LogType.Error, null); }

		public static void LogException(Exception exception) {
			EngineHost.Exceptions.Add(exception);
			EngineHost.Log(exception.GetType().FullName + ": " + exception.Message, LogType.Exception, exception.StackTrace);
			Console.WriteLine(exception.StackTrace);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// Seeded from the clock unless a host or test sets seed, which makes the sequence repeat.
	public static class Random {
		static int currentSeed = Environment.TickCount;
		static System.Random generator = new System.Random(currentSeed);

		public static int seed {
			get { return currentSeed; }
			set { currentSeed = value; generator = new System.Random(value); }
		}

		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

		public static float value { get { return (float)generator.NextDouble(); } }
	}
}
