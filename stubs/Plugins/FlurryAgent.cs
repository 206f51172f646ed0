// Stand-in for Flurry analytics (Android FlurryAgent wrapper): keeps every session and event in static lists so a test can read them.
using System.Collections.Generic;

public class FlurryAgent
{
	public static readonly List<string> Sessions = new List<string>();
	public static bool SessionActive;
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public void onStartSession(string apiKey)
	{
		Sessions.Add(apiKey);
		SessionActive = true;
	}

	public void onEndSession()
	{
		SessionActive = false;
	}

	public void logEvent(string eventId)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventId, null));
	}

	public void logEvent(string eventId, Dictionary<string, string> parameters)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventId, new Dictionary<string, string>(parameters)));
	}
}
