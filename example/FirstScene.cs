using System.Collections.Generic;
using MelriRia;
using UnityEngine;

/// <summary>
/// What the game's first scene holds, with its inspector values, brought alive in Unity's order:
/// every Awake and OnEnable, then Start on the first frame.
/// </summary>
public static class FirstScene {
	public const string LOBBY = "lobby";
	public static readonly string[] MACHINES = { "machine_normal", "machine_classic", "machine_cascade" };

	public static void Create() {
		var objects = new List<GameObject>();

		GameObject configObject = Inactive("GameConfig", objects);
		GameConfig config = configObject.AddComponent<GameConfig>();
		config.app_id = "slots";
		config.app_name = "Slots";
		config.hasLobby = true;
		config.collectHourDuration = 3f;
		config.stages = new List<StageConfiguration> { new StageConfiguration { name = LOBBY } };
		int requiredLevel = 1;
		foreach (string machine in MACHINES) {
			config.stages.Add(new StageConfiguration { name = machine, requiredLevel = requiredLevel });
		}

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
