/*
 * End-to-end tests that drive a booted game through its settings screen, support form, exit and
 * alert dialogs, pause and resume handling and debug menu. Each test starts with Boot, which
 * discards exceptions logged during startup, and then clicks UI items by object name through
 * Click, which also advances the engine half a second. Assertions read the scene dump from
 * Program.Show, the request lines in GameHost.ServerLog and global engine state such as
 * AudioListener and Time.timeScale.
 */
using System;
using System.Linq;
using System.Reflection;
using MelriRia;
using UnityEngine;
using Xunit;

public class SettingsAndDialogTests {
	[Fact]
	public void SettingsFromTheLobbyAndAMachineMuteIsKeptAcrossARestartAndOpensPaytableAndSupport() {
		// One data path is shared by both boots, so the mute choice saved by the first boot is
		// what the second boot reads.
		string data = GameHost.NewDataPath();
		Boot(data);
		Click("Settings");
		Assert.Contains("Version: \"Version 1.285\"", Program.Show());

		Click("Mute");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("MuteToggle (button-off) [button]", Program.Show());
		Click("Paytable");
		Click("Support");
		Assert.NotNull(GameObject.Find("InfoScreen(Clone)"));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<ContactUsScreen>());

		// Volume is put back to 1 before rebooting, so the 0 read after the boot can only come
		// from the saved setting.
		AudioListener.volume = 1f;
		Boot(data);
		Assert.Equal(0f, AudioListener.volume);
		Click("machine_normal");
		// Two seconds let the machine finish loading before its own settings button is clicked.
		EngineHost.Run(2f);
		Click("Settings");
		// Settings opened from a machine live under the Machine object, not on the lobby.
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Machine>().GetComponentInChildren<SettingsScreen>());
		Click("MuteToggle");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Contains("Mute (sound-on-button) [button]", Program.Show());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ContactUsRefusesEachMissingFieldInTurnThenSendsTheForm() {
		Boot();
		Click("Settings");
		Click("Support");
		var form = UnityEngine.Object.FindObjectOfType<ContactUsScreen>();

		Click("Send");
		Assert.True(form.nameInstructions.activeSelf);
		// A red unselected state marks the empty name field.
		Assert.Equal(Color.red, form.textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color);
		form.textinputName.Text = "Bob";
		form.textinputEmail.Text = "bob@example";
		Click("Send");
		Assert.True(form.emailInsturctions.activeSelf);
		// An address with no dot after the at sign is refused, and the field is emptied.
		Assert.Equal("", form.textinputEmail.Text);
		form.textinputEmail.Text = "bob@example.com";
		Click("Send");
		Assert.True(form.messageInstructions.activeSelf);
		// None of the three refused attempts reached the server.
		Assert.DoesNotContain(GameHost.ServerLog(), line => line.Contains("send_form_email.php"));

		form.textinputContent.Text = "Hello";
		Click("Send");
		// The log line holds the method, the script and the URL-encoded body, with the status code
		// at its end; the at sign is sent as %40.
		Assert.Contains(GameHost.ServerLog(), line => line.StartsWith("POST send_form_email.php name=Bob&email=bob%40example.com&message=Hello") && line.EndsWith("200"));
		// Unity overloads == so a destroyed object equals null, while Assert.Null only checks the
		// reference.
		Assert.True(form == null, "the form closes once sent");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EscapeAsksToExitNoResumesAndYesQuits() {
		Boot();
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(0.5f);
		Assert.Contains("DialogMessage: \"Are you sure you want to exit?\"", Program.Show());
		// While the exit dialog is shown, game time is stopped and audio is paused.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);

		Click("Button2");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Null(GameObject.Find("Dialog(Clone)"));

		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(0.5f);
		Click("Button1");
		// Quitting also ends the session and puts the time scale back to 1.
		Assert.True(EngineHost.QuitRequested);
		Assert.False(FlurryAgent.SessionActive);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AnAlertIsShownOncePerNameUntilItIsClosed() {
		Boot();
		Dialog alert = DialogManager.sharedManager().displayAlert("TEST_ALERT", "Something failed", "Okay", "lobby");
		// A second alert under a name that is still open returns null instead of stacking.
		Assert.Null(DialogManager.sharedManager().displayAlert("TEST_ALERT", "Something failed", "Okay", "lobby"));
		EngineHost.Run(0.5f);
		Assert.Contains("AlertMessage: \"Something failed\"", Program.Show());

		Click("AlertButton");
		Assert.True(alert == null, "the alert closes");
		// Once the first alert is closed, the same name may be shown again.
		Assert.NotNull(DialogManager.sharedManager().displayAlert("TEST_ALERT", "Something failed", "Okay", "lobby"));
		EngineHost.Run(0.5f);
		Click("AlertButton");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PauseEndsTheSessionAndAResumeAfterFiveMinutesReloadsTheSaleAndAsksForAnInterstitial() {
		Boot();
		// Clearing the list leaves only the notifications scheduled by this pause.
		ELANManager.Scheduled.Clear();
		EngineHost.SendApplicationPause(true);
		Assert.False(FlurryAgent.SessionActive);
		// The delay is in seconds, so 3 * 3600 = 10800 is three hours.
		Assert.Contains(ELANManager.Scheduled, n => n.Delay == 3 * 3600);

		// A short time away: only the session starts again.
		int seen = GameHost.ServerLog().Count;
		// With well under five minutes away, the resume must not reload the coin store.
		EngineHost.SendApplicationPause(false);
		EngineHost.Run(1f);
		Assert.True(FlurryAgent.SessionActive);
		Assert.DoesNotContain(GameHost.ServerLog().Skip(seen), line => line.StartsWith("POST getcoinstore.php"));

		// Five minutes away: the pause moment lies five minutes back on the wall clock the game reads.
		EngineHost.SendApplicationPause(true);
		// The private pause time is written after the pause records it and before the resume reads
		// it; the other order would lose the override.
		FieldInfo paused = typeof(AppEnvironment).GetField("appTimePaused", BindingFlags.NonPublic | BindingFlags.Instance);
		paused.SetValue(AppEnvironment.instance, DateTime.Now.AddMinutes(-5));
		seen = GameHost.ServerLog().Count;
		EngineHost.SendApplicationPause(false);
		EngineHost.Run(1f);
		var calls = GameHost.ServerLog().Skip(seen).ToList();
		Assert.Contains(calls, line => line.StartsWith("POST getcoinstore.php"));
		// The placement name is URL-encoded, so its space appears as %20.
		Assert.Contains(calls, line => line.StartsWith("POST getinterstitial.php") && line.Contains("placement=Application%20UnPause"));
	}

	[Fact]
	public void OnlyADebugBuildShowsTheDebugMenuWhoseBonusToggleBringsABonusGameThatSkipBonusEnds() {
		Boot();
		Click("machine_normal");
		EngineHost.Run(2f);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Machine>());
		// Without the build flag, no debug menu is created.
		Assert.Null(UnityEngine.Object.FindObjectOfType<DebugMenu>());

		// The flag is read at boot; the finally clears it so later tests boot as a normal build
		// even if this boot throws.
		Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", "1");
		try {
			Boot();
			Click("machine_normal");
			EngineHost.Run(2f);
		} finally {
			Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", null);
		}
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Machine>().GetComponentInChildren<DebugMenu>());
		Click("ForceBonus");
		// At most five spins of six seconds each, stopping as soon as a bonus game exists.
		for (int spin = 0; spin < 5 && UnityEngine.Object.FindObjectOfType<AbstractPresetScoreBonus>() == null; spin++) {
			GameHost.Item("Spin").SimulateClick();
			EngineHost.Run(6f);
		}
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<AbstractPresetScoreBonus>());
		Click("SkipBonus");
		EngineHost.Run(1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<AbstractPresetScoreBonus>());
		// Skipping ends the bonus game and still shows the win screen.
		Assert.NotNull(GameObject.Find("WinBonusScreen(Clone)"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheDebugMenuForcesSymbolsAndChangesCoinsAndScore() {
		Boot();
		// The settings are built directly, so the spin services are tested without a machine
		// scene.
		var settings = new GameObject("machine").AddComponent<MachineSettings>();
		settings.MACHINE_TAG = "machine_normal";
		settings.Deserialize();
		var player = new Player();
		IDebugSpinService[] services = { new DebugSpinService(settings, new MachineData(settings.MACHINE_TAG)), new DebugCascadingSpinService(settings, new MachineData(settings.MACHINE_TAG)) };
		foreach (IDebugSpinService service in services) {
			DebugMenu menu = DebugMenu.Create(service, player, null, settings.MACHINE_TAG);
			EngineHost.Run(0.1f);
			// Scatters reseeds the random generator, so both counts draw the same sequence and
			// only the toggle changes them.
			int before = Scatters((ISpinService)service);
			menu.scatterToggle.SimulateClick();
			int forced = Scatters((ISpinService)service);
			Assert.True(forced > 2 * before, before + " scatters before, " + forced + " forced");
			UnityEngine.Object.Destroy(menu.gameObject);
		}

		DebugMenu debug = DebugMenu.Create(services[0], player, null, settings.MACHINE_TAG);
		EngineHost.Run(0.1f);
		// Outside a bonus game, the skip button starts hidden.
		Assert.False(debug.skipBonus.gameObject.activeSelf);
		long balance = player.getBalance();
		debug.moreCoinsBtn.SimulateClick();
		Assert.Equal(balance + 100000, player.getBalance());
		debug.loseCoinsBtn.SimulateClick();
		// Losing keeps nine tenths in integer arithmetic; for example, 1,100,000 becomes 990,000.
		Assert.Equal((balance + 100000) * 9 / 10, player.getBalance());
		debug.levelUpBtn.SimulateClick();
		Assert.True(LevelComponent.shouldLevelUp(player));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Reels with a scatter in twenty result sets.
	static int Scatters(ISpinService service) {
		UnityEngine.Random.seed = 7;
		// A column counts once however many scatters it holds.
		return Enumerable.Range(0, 20).Sum(i => service.getResultSet(5, 3).visualSymbols.Count(column => column.Contains((int)OddsData.SYMBOLS.SCATTER)));
	}

	// Boots; the exceptions the boot itself logs are not what these tests check.
	static void Boot(string data = null) {
		GameHost.Boot(data);
		EngineHost.Exceptions.Clear();
	}

	static void Click(string name) {
		// First throws if no enabled item has that name, so a missing button fails the test here.
		tk2dUIItem item = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dUIItem>()).First(i => i.gameObject.name == name && i.enabled);
		Assert.True(item.SimulateClick(), name);
		EngineHost.Run(0.5f);
	}
}
