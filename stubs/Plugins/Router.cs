// Stand-in for Router (the native bridge; on Android it carries the in-app purchase): keeps and logs the messages it receives; nothing answers, so a purchase stays unpaid.
using System.Collections.Generic;

public static class Router
{
	public static readonly List<KeyValuePair<string, string>> Messages = new List<KeyValuePair<string, string>>();

	public static void sendMessage(string name, string value)
	{
		Messages.Add(new KeyValuePair<string, string>(name, value));
		UnityEngine.Debug.Log("Router " + name + " " + value + ": not paid");
	}
}
