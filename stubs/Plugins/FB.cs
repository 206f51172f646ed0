// Stand-in for the Facebook SDK (FB): sign-in with no network; Init keeps its app id and calls the init delegate back at once.
public static class FB
{
	public delegate void InitDelegate();

	public static bool IsInitialized { get; private set; }
	public static string AppId { get; private set; }
	public static int ActivateAppCount { get; private set; }

	public static void Init(InitDelegate onInitComplete, string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests)
	{
		AppId = appId;
		IsInitialized = true;
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void ActivateApp()
	{
		ActivateAppCount++;
	}
}
