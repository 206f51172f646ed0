// Stand-in for AppLovin (legacy Unity plugin): nothing to show; ShowInterstitial tells the listener object named in SetUnityAdListener "LOADFAILED" through SendMessage("onAppLovinEventReceived").
using UnityEngine;

public static class AppLovin
{
	public static string SdkKey { get; private set; }
	public static bool Initialized { get; private set; }
	public static string ListenerName { get; private set; }

	public static void SetSdkKey(string key)
	{
		SdkKey = key;
	}

	public static void InitializeSdk()
	{
		Initialized = true;
	}

	public static void SetUnityAdListener(string gameObjectToNotify)
	{
		ListenerName = gameObjectToNotify;
	}

	public static void ShowInterstitial()
	{
		GameObject listener = ListenerName == null ? null : GameObject.Find(ListenerName);
		if (listener != null)
			listener.SendMessage("onAppLovinEventReceived", "LOADFAILED");
	}
}
