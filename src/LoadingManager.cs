/*
 * Keeps at most one loading screen alive through a lazily created shared instance: startLoading
 * instantiates and sets up the prefab with the tag last set, and stopLoading, or the screen's own
 * timeout event, destroys it.
 */
using UnityEngine;

public class LoadingManager  {

	public static LoadingManager instance;
	private bool loaderActive=false;
	private GameObject loader;
	private MelriRia.LoadingScreen TheLoadingScreen;

	string resourceRequestTag = string.Empty;

	public static LoadingManager sharedManager ()
	{
		if (instance == null)
			instance = new LoadingManager ();
		return instance;
	}

	public void setResourceRequestTag(string resourceRequestTag)
	{
		this.resourceRequestTag = resourceRequestTag;
	}

	public void startLoading(float timeout, string loadingText){
		// Repeat calls while a screen shows are ignored, so the first call's timeout and text stay
		// in effect.
		if (!loaderActive) {
			loader = (GameObject)GameObject.Instantiate(ResourceManager.sharedManager.LoadPrefab("LoadingScreen", resourceRequestTag));
			TheLoadingScreen = loader.GetComponent<MelriRia.LoadingScreen>();
			TheLoadingScreen.timeout = timeout;
			TheLoadingScreen.LoadingText = loadingText;
			TheLoadingScreen.onTimeout+=onLoadingScreenTimeout;

			loaderActive = true;
		}
	}

	public void stopLoading(){
		if (loaderActive) {
			GameObject.DestroyImmediate (loader);
			loaderActive = false;
		}
	}

	private void onLoadingScreenTimeout(){
		stopLoading ();
	}
}
