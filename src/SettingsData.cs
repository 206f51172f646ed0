/*
 * Persists the mute flag to PlayerPrefs as 1 or 0; load leaves mute unchanged when nothing has
 * been saved.
 */
using UnityEngine;

public class SettingsData 
{
	public static readonly string MUTE_SETTING_TAG = "mute";

	public bool mute;

	public void save(){
		PlayerPrefs.SetInt (MUTE_SETTING_TAG, this.mute == false ? 0 : 1);
		PlayerPrefs.Save();
	}

	public void load(){
		if (PlayerPrefs.HasKey (MUTE_SETTING_TAG)) {
			this.mute = PlayerPrefs.GetInt (MUTE_SETTING_TAG) == 1 ? true : false;
		}
	}
}
