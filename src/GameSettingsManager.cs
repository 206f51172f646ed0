/*
 * Holds the persisted sound settings in a lazily created shared instance. Construction loads
 * SettingsData and applies its mute flag to the global AudioListener volume, and toggleMute flips
 * the flag, applies it again and saves.
 */
using UnityEngine;
using MelriRia;

public class GameSettingsManager {

	protected SettingsData data;

	public static GameSettingsManager instance;

	public GameSettingsManager() {
		data = new SettingsData();
		data.load();

		if (data.mute) {
			AudioListener.volume = 0;
		} else {
			AudioListener.volume = 1;
		}
	}

	/// <summary>
	/// The instance is built on the first call, so the settings load and the volume is set at that
	/// moment.
	/// </summary>
	public static GameSettingsManager sharedManager() {
		if (instance == null) {
			instance = new GameSettingsManager();
		}

		return instance;
	}

	/// <summary>
	/// Toggles the mute.
	/// </summary>
	public void toggleMute() {
		
		data.mute = !data.mute;
		if (data.mute) {
			AudioListener.volume = 0;
		} else {
			AudioListener.volume = 1;
		}
		
		data.save();
	}

	/// <summary>
	/// Gets the mute setting.
	/// </summary>
	/// <returns>The mute setting.</returns>
	public bool getMuteSetting() {
		return data.mute;
	}
}
