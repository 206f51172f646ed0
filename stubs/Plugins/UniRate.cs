// Stand-in for UniRate (rate-this-app prompt): counts uses (a Create or a resume) and events; once the configured counts are reached each LogEvent(true) prompts by raising OnPromptedForRating (there is no native view and nobody answers it).
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
	public delegate void OnPromptedForRatingDelegate();
	public delegate void OnUserAttemptToRateDelegate();
	public delegate void OnUserDeclinedToRateDelegate();

	public event OnPromptedForRatingDelegate OnPromptedForRating;
	public event OnUserAttemptToRateDelegate OnUserAttemptToRate;
	public event OnUserDeclinedToRateDelegate OnUserDeclinedToRate;

	public static bool wasDestroyed;
	static UniRate instance;

	public int eventsUntilPrompt = 10;
	public int daysUntilPrompt = 3;
	public int usesUntilPrompt = 10;
	public int usesPerWeekForPrompt;
	/// <summary>
	/// This stub never reads the remind period, the version check, the localisation and custom-view
	/// flags, or the prompt texts. UniRate uses them to build its native prompt and to decide when
	/// to show it.
	/// </summary>
	public float remindPeriod = 1;
	public bool autoLocalization = true;
	public bool promptAtLaunch = true;
	public bool onlyPromptIfLatestVersion = true;
	public bool useCustomizedPromptView;
	public string messageTitle;
	public string message;
	public string cancelButtonLabel;
	public string rateButtonLabel;
	public string remindButtonLabel;

	public int EventCount { get; private set; }
	public int UsesCount { get; private set; }
	/// <summary>
	/// The counts and the first-use time live only in this instance, so a new instance starts them
	/// over. UniRate keeps them in PlayerPrefs across launches.
	/// </summary>
	DateTime firstUsed = DateTime.Now;

	public static UniRate Instance {
		get {
			if (instance == null)
				Create();
			return instance;
		}
	}

	public static GameObject Create()
	{
		if (instance == null) {
			GameObject go = new GameObject("UniRate");
			instance = go.AddComponent<UniRate>();
			instance.UsesCount = 1;
			wasDestroyed = false;
		}
		return instance.gameObject;
	}

	void Start()
	{
		if (promptAtLaunch)
			PromptIfAllCriteriaMet();
	}

	void OnApplicationPause(bool paused)
	{
		if (!paused)
			UsesCount++;
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
			wasDestroyed = true;
		}
	}

	public void LogEvent(bool canPromptForRating)
	{
		EventCount++;
		if (canPromptForRating)
			PromptIfAllCriteriaMet();
	}

	void PromptIfAllCriteriaMet()
	{
		double days = (DateTime.Now - firstUsed).TotalDays;
		if (EventCount < eventsUntilPrompt || UsesCount < usesUntilPrompt || days < daysUntilPrompt)
			return;
		if (usesPerWeekForPrompt > 0 && UsesCount * 7 < usesPerWeekForPrompt * Math.Max(days, 7))
			return;
		if (OnPromptedForRating != null)
			OnPromptedForRating();
	}
}
