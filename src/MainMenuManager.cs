/*
 * Loads GameScene on the first press of the play button, and on Android quits on the Escape key.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour {

	public tk2dUIItem playButton;

	// Use this for initialization
	void Start () {
		playButton.OnDown += PlayPressed;
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Application.Quit();
			}
		}
	}

	private void PlayPressed() {
		// Unsubscribed first so later presses do nothing.
		playButton.OnDown -= PlayPressed;
		Application.LoadLevel("GameScene");
	}
}
