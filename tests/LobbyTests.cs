/*
 * Checks the lobby through clicks on its tk2dUIItem buttons and frame runs: locked, normal and
 * downloadable machines, downloads and their failure popups, the timed collect bonus, and the
 * special gift on start and resume. Most tests clear EngineHost.Exceptions after booting and
 * assert it is empty at the end, so an exception thrown in any frame of the test fails it.
 * GameHost.Reply swaps in an unparsable server answer to test the failure paths, and a data path
 * kept across boots tests what a restart keeps.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MelriRia;
using UnityEngine;
using Xunit;
using static GameHost;

public class LobbyTests {
	[Fact]
	public void ALockedMachineShowsItsLevelUntilThePopupClosesAndAnUnlockedOneOpens() {
		GameHost.Boot();
		EngineHost.Exceptions.Clear();

		// SimulateClick tells whether the item took the click. The locked machine then stays
		// disabled until its popup closes, within the 2.5 s run below.
		Assert.True(Item("machine_locked").SimulateClick());
		Assert.Equal("LEVEL 5", GameObject.Find("MachineLockedPopup(Clone)").GetComponentInChildren<tk2dTextMesh>().text);
		Assert.False(Item("machine_locked").enabled);
		EngineHost.Run(2.5f);
		Assert.True(Item("machine_locked").enabled);

		Assert.True(Item("machine_normal").SimulateClick());
		EngineHost.Run(1f);
		Assert.Equal("machine_normal", AppEnvironment.instance.getStageName());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheDownloadableMachineDownloadsWithProgressThenOpensAndAfterARestartOpensFromTheCacheOnOneClick() {
		string data = GameHost.NewDataPath();
		GameHost.Boot(data);
		// A remote download opens its machine only when no screen is open over the lobby.
		Item("PromoClose").SimulateClick();
		Item("Close").SimulateClick();
		EngineHost.Run(1f);
		EngineHost.Exceptions.Clear();
		// This clipped sprite draws the download bar, and the test expects its ClipRect height to
		// reach 1 once the bundle is in.
		tk2dClippedSprite progress = GameObject.Find("DownloadButton").GetComponent<TurboSlotsLobbyStageDownloadProgress>()._downloadProgressSprite;

		Assert.True(Item("machine_download").SimulateClick());
		Assert.True(progress.gameObject.activeInHierarchy);
		EngineHost.Run(2f);

		Assert.Contains(GameHost.ServerLog(), line => line == "GET bundles/machine_download.unity3d -> 200");
		Assert.Equal(1f, progress.ClipRect.height);
		Assert.Equal(1, PlayerPrefs.GetInt("machine_downloadVersion"));
		Assert.Null(GameObject.Find("LobbyGUI"));
		Assert.NotNull(GameObject.Find("MachineGUI"));
		Assert.Empty(EngineHost.Exceptions);

		// Booting again on the same data path keeps the files written under it, so the count of
		// bundle downloads taken here must not grow.
		GameHost.Boot(data);
		int downloads = GameHost.ServerLog().Count(line => line.StartsWith("GET bundles/"));
		Assert.True(Item("machine_download").SimulateClick());
		EngineHost.Run(2f);
		Assert.NotNull(GameObject.Find("MachineGUI"));
		Assert.Equal(downloads, GameHost.ServerLog().Count(line => line.StartsWith("GET bundles/")));

		// The cached stage's file is gone: its load fails, and the lobby says so.
		System.IO.File.Delete(System.IO.Path.Combine(data, "machine_download.unity3d"));
		GameHost.Boot(data);
		EngineHost.Exceptions.Clear();
		Assert.True(Item("machine_download").SimulateClick());
		WaitFor<LobbyDownloadFailedPopup>();
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFailedDownloadShowsItsPopupThenFreesTheButton() {
		GameHost.Boot();
		// A version the server has no bundle for.
		GameConfig.data.getStageConfiguration("machine_normal").version = 1;

		Assert.True(Item("machine_normal").SimulateClick());
		EngineHost.Run(0.5f);
		Assert.NotNull(GameObject.Find("DownloadFailedPopup(Clone)"));
		Assert.False(Item("machine_normal").enabled);

		EngineHost.Run(2.5f);
		Assert.Contains(GameHost.ServerLog(), line => line.Contains("event_tag=DOWNLOAD_FAILED"));
		Assert.True(Item("machine_normal").enabled);
		Assert.Null(GameObject.Find("NormalDownload"));
		Assert.NotNull(GameObject.Find("LobbyGUI"));

		// An answer to getupdates.php that does not parse fails the download the same way.
		GameHost.Reply("getupdates.php", "not json");
		Assert.True(Item("machine_normal").SimulateClick());
		EngineHost.Run(0.5f);
		// Two popups are expected, one for each failed download.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(LobbyDownloadFailedPopup)).Length);
		EngineHost.Run(2.5f);
		Assert.True(Item("machine_normal").enabled);
	}

	[Fact]
	public void CollectAddsTheLevelBonusOnceCountsDownAndSchedulesAReminder() {
		GameHost.Boot();
		EngineHost.Exceptions.Clear();
		Player player = Player();
		long balance = player.getBalance();

		Assert.True(Item("Collect").SimulateClick());
		EngineHost.Run(2.5f);

		// The collect bonus at level 2 is 400 coins here: 6,000 becomes 6,400, and the Balance
		// text shows it with a thousands separator.
		Assert.Equal(balance + 400, player.getBalance());
		Assert.Equal("6,400", GameObject.Find("Balance").GetComponent<tk2dTextMesh>().text);
		Assert.False(Item("Collect").SimulateClick());
		// The pattern also accepts up to ten seconds less than three hours, because frames have
		// run since the collect. Three hours is 3 × 3600 = 10800 s, the same as the scheduled
		// reminder's delay.
		Assert.Matches("^(03:00:00|02:59:5[0-9])$", GameObject.Find("CollectTime").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(10800, Assert.Single(ELANManager.Scheduled).Delay);

		// setNextCollectDate moves the countdown. Ninety seconds ahead shows 00:01:30, or 00:01:29
		// once a second has passed, and setting it to now makes the bonus collectable again.
		GetCollectComponent().setNextCollectDate(DateTime.Now.AddSeconds(90));
		EngineHost.Run(0.1f);
		Assert.Matches("^00:01:(30|29)$", GameObject.Find("CollectTime").GetComponent<tk2dTextMesh>().text);
		GetCollectComponent().setNextCollectDate(DateTime.Now);
		EngineHost.Run(0.1f);
		Assert.NotNull(GameObject.Find("CollectSign"));
		Assert.True(Item("Collect").enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASpecialGiftIsCreditedOnceAndAGermanSystemKeepsEnglish() {
		// The UI culture is saved and restored in finally, so de-DE does not leak into later tests
		// on this thread.
		CultureInfo system = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		try {
			GameHost.Boot();
			// A pause followed by a resume makes the game ask specialgift.php again, which gives
			// the second request counted below.
			EngineHost.SendApplicationPause(true);
			EngineHost.SendApplicationPause(false);
			EngineHost.Run(1f);

			// Asked at the start and on resume; 1,000 to start and the gift's 5,000, once.
			Assert.Equal(2, GameHost.ServerLog().Count(line => line.StartsWith("POST specialgift.php deviceid=" + Player().getDeviceId())));
			Assert.Equal(6000, Player().getBalance());
			Assert.Equal(2, Player().getLevel());
			Assert.Equal("en", SmartLocalization.LanguageManager.Instance.LoadedLanguage);

			// An answer that does not parse counts as no gift.
			EngineHost.Exceptions.Clear();
			GameHost.Reply("specialgift.php", "not json");
			EngineHost.SendApplicationPause(true);
			EngineHost.SendApplicationPause(false);
			EngineHost.Run(1f);
			Assert.Equal(3, GameHost.ServerLog().Count(line => line.StartsWith("POST specialgift.php deviceid=" + Player().getDeviceId())));
			Assert.Equal(6000, Player().getBalance());
			Assert.Empty(EngineHost.Exceptions);
		} finally {
			CultureInfo.CurrentUICulture = system;
		}
	}

	/// <summary>
	/// Finds the timer by its object name, so it works only while the lobby with its
	/// collectComponent object is loaded.
	/// </summary>
	static CollectComponent GetCollectComponent() {
		return GameObject.Find("collectComponent").GetComponent<CollectComponent>();
	}
}
