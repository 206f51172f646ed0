using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example does: the game-server stand-in on loopback (reached through
/// http_proxy), a fresh data folder, the first scene, then frames.
/// </summary>
public static class GameHost {
	static readonly List<string> serverLog = new List<string>();
	static readonly string serverData = Path.Combine(Path.GetTempPath(), "slots-tests", "server-" + Guid.NewGuid().ToString("N"));
	static Process server;

	public static void Boot(string dataPath = null) {
		StartServer();
		// A start subscribes to the ad SDK's static callbacks afresh, as a new process would.
		foreach (var f in typeof(ChartboostSDK.Chartboost).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
			f.SetValue(null, null);
		EngineHost.Reset();
		EngineHost.DataPath = dataPath ?? NewDataPath();
		// A start reads the saved settings afresh, as a new process would.
		GameSettingsManager.instance = null;
		FirstScene.Create();
		EngineHost.Run(2f);
	}

	public static string NewDataPath() {
		return Path.Combine(Path.GetTempPath(), "slots-tests", Guid.NewGuid().ToString("N"));
	}

	/// <summary>The tk2d item on an active object of that name.</summary>
	public static tk2dUIItem Item(string name) {
		return EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dUIItem>()).First(i => i.gameObject.name == name);
	}

	/// <summary>Runs frames until a view of that name is open, then gives its component.</summary>
	public static T WaitFor<T>(float limit = 10f) where T : Component {
		for (float waited = 0; waited < limit; waited += 0.1f) {
			T found = UnityEngine.Object.FindObjectOfType<T>();
			if (found != null)
				return found;
			EngineHost.Run(0.1f);
		}
		throw new Exception(typeof(T).Name + " did not open");
	}

	/// <summary>The player the game runs with.</summary>
	public static MelriRia.Player Player() {
		return Field<MelriRia.Player>(MelriRia.AppEnvironment.instance, "player");
	}

	public static T Field<T>(object target, string name) {
		return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
	}

	/// <summary>Has the server stand-in give this text as its next reply to the endpoint.</summary>
	public static void Reply(string endpoint, string text) {
		Directory.CreateDirectory(Path.Combine(serverData, "replies"));
		File.WriteAllText(Path.Combine(serverData, "replies", endpoint), text);
	}

	/// <summary>The server's request lines so far.</summary>
	public static List<string> ServerLog() {
		lock (serverLog)
			return serverLog.ToList();
	}

	static void StartServer() {
		if (server != null)
			return;
		int port;
		var probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + " " + port) {
			RedirectStandardOutput = true, UseShellExecute = false
		};
		start.Environment["GAME_SERVER_BUNDLES"] = Path.Combine(EngineHost.ResourcesPath, "..", "example", "bundles");
		start.Environment["GAME_SERVER_DATA"] = serverData;
		server = Process.Start(start);
		var ready = new ManualResetEventSlim();
		server.OutputDataReceived += (s, e) => {
			if (e.Data == null)
				return;
			lock (serverLog)
				serverLog.Add(e.Data);
			if (e.Data.Contains("listening"))
				ready.Set();
		};
		server.BeginOutputReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
		Assert.True(ready.Wait(TimeSpan.FromSeconds(30)), "the game-server stand-in did not start");
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
	}
}
