using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>Interstitials, sliding offers, more games, the loading screen, analytics and Facebook.</summary>
public class AdsTests {
	const string Store = "http://game-server.example/store/";

	[Fact]
	public void TheGamesOwnInterstitialOpensAtBootAndItsPressOpensTheAdAndCloses() {
		GameHost.Boot();

		// Chartboost has nothing to show, so the next network, the game's own getinterstitial.php, shows its ad.
		Assert.NotNull(GameObject.Find("InterstitialScreen(Clone)"));
		Press("Ad");

		Assert.Equal(new[] { Store + "1001" }, EngineHost.OpenedUrls);
		Assert.Null(GameObject.Find("InterstitialScreen(Clone)"));

		// An answer that does not parse fails the game's own network, and the next one, AppLovin, is tried.
		GameHost.Reply("getinterstitial.php", "not json");
		GameHost.Boot();
		Assert.Contains(GameHost.ServerLog(), l => l.Contains("event_tag=INTERSTITIAL_CALLED") && l.Contains("device_id=" + Player().getDeviceId()) && l.Contains("source=APPLOVIN"));

		// As a scene load does: the manager is destroyed, and the next use makes a new one, which still falls back from Chartboost.
		EngineHost.Exceptions.Clear();
		Object.Destroy(AdManager.instance.gameObject);
		EngineHost.Run(0.1f);
		AdManager.instance.setPlayer(Player());
		AdManager.instance.ShowInterstitial("Level Up", false);
		EngineHost.Run(1f);
		Assert.Empty(EngineHost.Exceptions);
		Assert.Contains(GameHost.ServerLog(), l => l.StartsWith("POST getinterstitial.php") && l.Contains("placement=Level%20Up"));
	}

	[Fact]
	public void ASlidingOfferSlidesInAfter120SecondsAndItsPressOpensTheOffer() {
		GameHost.Boot();
		Press("Close");
		EngineHost.Run(116f);
		Assert.Null(GameObject.Find("IconSlider(Clone)"));

		EngineHost.Run(2f);
		Transform slider = GameObject.Find("IconSlider(Clone)").transform;
		float start = slider.position.x;
		EngineHost.Run(2f);
		Assert.True(slider.position.x < start);
		Press("Icon");

		Assert.StartsWith(Store, EngineHost.OpenedUrls.Single());
		Assert.Contains(GameHost.ServerLog(), l => l.Contains("event_tag=SLIDING_OFFER_CLICKED"));

		// Slid out, then shown again: it can be pressed again.
		EngineHost.Run(1f);
		slider.GetComponent<AdSlider>().ShowSlider(2f);
		EngineHost.Run(2f);
		Press("Icon");
		Assert.Equal(2, EngineHost.OpenedUrls.Count);
	}

	[Fact]
	public void NoSlidingOfferIsRequestedWhileSlidingOffersArePaused() {
		GameHost.Boot();
		AdManager.instance.PauseShowingSlidingOffers();
		int before = GameHost.ServerLog().Count(l => l.StartsWith("POST getSlidingAd.php"));

		EngineHost.Run(120f);

		Assert.Equal(before, GameHost.ServerLog().Count(l => l.StartsWith("POST getSlidingAd.php")));
		Assert.Null(GameObject.Find("IconSlider(Clone)"));
	}

	[Fact]
	public void MoreGamesOpensWithItsTilesAndATilePressOpensThatGame() {
		GameHost.Boot();
		Press("Close");
		Press("MoreGames");

		// The stand-in server lists one wide tile, then three small ones: a row each for the wide tile, two small tiles a row.
		MoreGamesTile[] tiles = GameObject.Find("MoreGamesScreen(Clone)").GetComponentsInChildren<MoreGamesTile>();
		Assert.Equal(new[] { new Vector3(0, 116, -1), new Vector3(-200, -21, -1), new Vector3(200, -21, -1), new Vector3(-200, -158, -1) },
			tiles.Select(t => t.transform.localPosition));
		Press("WideTile(Clone)");

		Assert.Equal(new[] { Store + "1001" }, EngineHost.OpenedUrls);
		Assert.Contains(GameHost.ServerLog(), l => l.Contains("event_tag=MORE_GAMES") && l.Contains("source=game_select&to_app_id=1001"));
		Assert.Null(GameObject.Find("MoreGamesScreen(Clone)"));
	}

	[Fact]
	public void WithoutMoreGamesDataThePressOpensTheAdUrl() {
		GameHost.Boot();
		Press("Close");
		typeof(AdManager).GetField("moreGamesTiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(AdManager.instance, null);

		Press("MoreGames");

		Assert.Equal(new[] { Store + "1001" }, EngineHost.OpenedUrls);
		Assert.Contains(GameHost.ServerLog(), l => l.Contains("event_tag=MORE_GAMES") && l.Contains("source=link&to_app_id=1001"));
		Assert.Null(GameObject.Find("MoreGamesScreen(Clone)"));
	}

	[Fact]
	public void TheLoadingScreenShowsUntilTheMoreGamesImagesArrive() {
		GameHost.Boot();
		EngineHost.Reset();
		EngineHost.DataPath = GameHost.NewDataPath();
		FirstScene.Create();
		// The list has come in, its images are still on their way.
		while (AdManager.instance.getMoreGamesTilesList() == null)
			EngineHost.Frame();

		Item("MoreGames").SimulateClick();
		Assert.Contains("LoadingScreen(Clone)\n  Spinner\n  Label: \"loading...\"", Program.Show().Replace("\r", ""));
		EngineHost.Run(0.5f);

		Assert.Null(GameObject.Find("LoadingScreen(Clone)"));
		Assert.Equal(4, GameObject.Find("MoreGamesScreen(Clone)").GetComponentsInChildren<MoreGamesTile>().Length);

		// An image whose download fails is handed on but not kept, so the next load asks again.
		int loaded = 0;
		for (int i = 0; i < 2; i++) {
			CachingManager.instance.LoadImageFromCacheOrWeb("http://game-server.example/img/gone.jpg", null, (texture, sender) => loaded++);
			EngineHost.Run(0.5f);
		}
		Assert.Equal(2, loaded);
		Assert.Equal(2, GameHost.ServerLog().Count(l => l == "GET img/gone.jpg -> 404"));
	}

	[Fact]
	public void AnalyticsEventsReachFlurryAndTheServerWithTheStandardReport() {
		FlurryAgent.Events.Clear();
		GameHost.Boot();

		Assert.Contains(FlurryAgent.Events, e => e.Key == "App finished Loading");
		Assert.Contains(FlurryAgent.Events, e => e.Key == "MelriRia interstitial was called" && e.Value["placement"] == "Application UnPause");
		string device = ((Player)typeof(AppEnvironment).GetField("player", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AppEnvironment.instance)).getDeviceId();
		string shown = GameHost.ServerLog().Single(l => l.Contains("event_tag=INTERSTITIAL_SHOWN") && l.Contains("device_id=" + device));
		foreach (string field in new[] { "balance=6000", "platform=Android", "level=2", "app_id=slots", "app_version=1.285", "stage_name=lobby", "source=MELRIRIA" })
			Assert.Contains(field, shown);

		// An unhandled exception of a derived type is reported too.
		try {
			throw new System.InvalidOperationException("unhandled");
		} catch (System.Exception e) {
			typeof(AnalyticsManager).GetMethod("HandleAppDomainExceptions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(AnalyticsManager.sharedManager(), new object[] { null, new System.UnhandledExceptionEventArgs(e, false) });
		}
		EngineHost.Run(0.5f);
		Assert.Contains(FlurryAgent.Events, e => e.Key == "ERROR_EVENT" && e.Value["Message"] == "unhandled");
		Assert.Contains(GameHost.ServerLog(), l => l.Contains("event_tag=ERROR_EVENT") && l.Contains("Message=unhandled"));
	}

	[Fact]
	public void FacebookIsInitializedAtBootAndActivatedOnResume() {
		GameHost.Boot();
		Assert.True(FB.IsInitialized);
		int before = FB.ActivateAppCount;

		EngineHost.SendApplicationPause(true);
		EngineHost.SendApplicationPause(false);

		Assert.Equal(before + 1, FB.ActivateAppCount);
	}

	[Fact]
	public void AfterALevelUpInAMachineTheGamesOwnInterstitialOpensBetweenSpins() {
		LevelUpInAMachine();

		Assert.NotNull(GameObject.Find("InterstitialScreen(Clone)"));
		Assert.Contains(GameHost.ServerLog(), l => l.Contains("event_tag=INTERSTITIAL_SHOWN") && l.Contains("placement=Level%20Up"));
		Press("Close");
		Assert.Null(GameObject.Find("InterstitialScreen(Clone)"));

		// A server that says to show no ads: the boot's interstitial is asked for before its answer, a level up's is not shown.
		GameHost.Reply("getShouldDisplayAds.php", "{\"shouldDisplayAds\":false}");
		LevelUpInAMachine();
		Assert.Null(GameObject.Find("InterstitialScreen(Clone)"));
	}

	/// <summary>Boots, closes the boot's interstitial, enters the normal machine, levels up there and closes the level-up screen.</summary>
	static void LevelUpInAMachine() {
		GameHost.Boot();
		Press("Close");
		Press("machine_normal");
		EngineHost.Run(2f);
		Win(new LevelUp(400));
		EngineHost.Run(3f);
		Press("Close");
		EngineHost.Run(1f);
	}

	[Fact]
	public void TheRatingWindowOpensWhenTheFifthBigWinClosesAndItsButtonLetsTheMachineSpinAgain() {
		GameHost.Boot();
		Press("Close");
		Press("machine_normal");
		EngineHost.Run(2f);

		for (int i = 1; i <= 5; i++) {
			Assert.Null(GameObject.Find("RateWindow(Clone)"));
			Win(new BigWin(2000, BIG_WIN_TYPE.BIG_WIN));
			EngineHost.Run(5f);
			Press("Close");
		}

		Assert.NotNull(GameObject.Find("RateWindow(Clone)"));
		Press("RateClose");
		Assert.Null(GameObject.Find("RateWindow(Clone)"));
		int spins = GameHost.ServerLog().Count(l => l.Contains("event_tag=SPIN&"));
		Press("Spin");
		Assert.True(GameHost.ServerLog().Count(l => l.Contains("event_tag=SPIN&")) > spins);
	}

	/// <summary>A win as the machine's director hands it on after a spin.</summary>
	static void Win(IWin win) {
		typeof(Machine).GetMethod("onWin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Object.FindObjectOfType<Machine>(), new object[] { win });
		EngineHost.Run(0.5f);
	}

	static void Press(string name) {
		Item(name).SimulateClick();
		EngineHost.Run(0.5f);
	}
}
