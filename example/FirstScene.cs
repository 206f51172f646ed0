using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;

/// <summary>
/// What the game's first scene holds, with its inspector values, brought alive in Unity's order:
/// every Awake and OnEnable, then Start on the first frame.
/// </summary>
public static class FirstScene {
	public const string LOBBY = "lobby";
	public static readonly string[] MACHINES = { "machine_normal", "machine_classic", "machine_cascade" };
	// A sample machine for each bonus game but the normal machine's (the pyramid).
	public static readonly string[] BONUS_MACHINES = { "machine_cat", "machine_cookies", "machine_mythology", "machine_moneyjar", "machine_rps", "machine_sixcard", "machine_treasure", "machine_pinata", "machine_rainbows" };
	// Not shipped in Resources/: version 1 is downloaded from the server as an asset bundle.
	public const string DOWNLOADED_MACHINE = "machine_download";
	// Locked below level 5, and not on the server yet: once unlocked, its download fails.
	public const string LOCKED_MACHINE = "machine_locked";

	public static void Create() {
		var objects = new List<GameObject>();

		GameObject configObject = Inactive("GameConfig", objects);
		GameConfig config = configObject.AddComponent<GameConfig>();
		config.app_id = "slots";
		config.app_name = "Slots";
		config.hasLobby = true;
		config.collectHourDuration = 3f;
		config.stages = new List<StageConfiguration> { new StageConfiguration { name = LOBBY } };
		foreach (string machine in MACHINES.Concat(BONUS_MACHINES))
			config.stages.Add(new StageConfiguration { name = machine, requiredLevel = 1 });
		config.stages.Add(new StageConfiguration { name = DOWNLOADED_MACHINE, version = 1, requiredLevel = 1 });
		config.stages.Add(new StageConfiguration { name = LOCKED_MACHINE, version = 1, requiredLevel = 5 });

		Inactive("ResourceManager", objects).AddComponent<ResourceManager>();

		GameObject soundObject = Inactive("SoundManager", objects);
		GameObject secondary = new GameObject("SecondarySource");
		secondary.transform.parent = soundObject.transform;
		soundObject.AddComponent<SoundManager>().secondarySource = secondary.AddComponent<AudioSource>();

		GameObject cameraObject = Inactive("MainCamera", objects);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<tk2dCamera>();

		Inactive("AppEnvironment", objects).AddComponent<AppEnvironment>();

		foreach (GameObject go in objects)
			go.SetActive(true);
	}

	static GameObject Inactive(string name, List<GameObject> objects) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		objects.Add(go);
		return go;
	}
}
