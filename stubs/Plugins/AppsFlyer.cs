// Stand-in for AppsFlyer (attribution analytics): keeps what it is given so a test can read it.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static string AppsFlyerKey;
	public static string CurrencyCode;
	public static string CustomerUserID;
	public static int AppLaunches;
	public static readonly List<KeyValuePair<string, string>> Events = new List<KeyValuePair<string, string>>();

	public static void setAppsFlyerKey(string key)
	{
		AppsFlyerKey = key;
	}

	public static void setCurrencyCode(string currencyCode)
	{
		CurrencyCode = currencyCode;
	}

	public static void setCustomerUserID(string customerUserID)
	{
		CustomerUserID = customerUserID;
	}

	public static void trackAppLaunch()
	{
		AppLaunches++;
	}

	/// <summary>
	/// Only appends to Events; the real SDK reports each event to AppsFlyer's servers.
	/// </summary>
	public static void trackEvent(string eventName, string eventValue)
	{
		Events.Add(new KeyValuePair<string, string>(eventName, eventValue));
	}
}
