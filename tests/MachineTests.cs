/*
 * Each test boots, closes the screens the boot opened, and enters a sample machine from the lobby.
 * It then takes the machine's m_Player, m_MachineDirector and m_SpinService fields through Field.
 * A handler on MachineView.onDisplayResult records the last displayed result, counts results and
 * sums their wins, and the balance checks rely on that record. Fixed odds replace the spin
 * service's odds through its setOddsService method, which forces the reels without the server.
 * Game time moves only through EngineHost.Run, and the helpers loop over it until
 * m_IsRequestingSpin drops or a time limit passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriRia;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The sample machines entered from the lobby and played through their GUI. Where a test needs a
/// given outcome, the machine's spin service is handed fixed odds, as the server's odds would be.
/// </summary>
public class MachineTests {

	/// <summary>Odds that give every column the named symbols with the given weights.</summary>
	class FixedOdds : IOddsService {
		/// <summary>
		/// One OddsData per reel column, five in all. getCurrentOdds hands out whatever list this
		/// field holds, so replacing the field, as the cascade test does, changes the odds of the
		/// next spin.
		/// </summary>
		public List<OddsData> odds = new List<OddsData>();
		/// <summary>
		/// The default interval of int.MaxValue keeps sacks away. Tests that want a sack set the
		/// interval to 0 and keep probability 0, and a sack then comes.
		/// </summary>
		public FlyingSackData sack = new FlyingSackData { probability = 0, minIntervalBetweenSacks = int.MaxValue };

		/// <summary>
		/// With no column count, all five columns take the given odds.
		/// </summary>
		public FixedOdds(params object[] symbolsAndWeights) : this(5, symbolsAndWeights) { }

		/// <summary>The first `columns` columns take these odds, the others plain symbols only.</summary>
		public FixedOdds(int columns, params object[] symbolsAndWeights) {
			// Once column reaches columns, PLAIN replaces the arguments for that column and every
			// later one. For example, FixedOdds(3, NORMAL_8, 1) forces NORMAL_8 on columns 0–2 and
			// gives columns 3–4 the six plain symbols, so every line wins three in a row.
			for (int column = 0; column < 5; column++) {
				if (column >= columns)
					symbolsAndWeights = PLAIN;
				var data = new OddsData();
				// The arguments are read two at a time as a symbol and then its weight, so the
				// array must have an even length.
				for (int i = 0; i < symbolsAndWeights.Length; i += 2)
					data.setOddForSymbol((OddsData.SYMBOLS)symbolsAndWeights[i], (int)symbolsAndWeights[i + 1]);
				odds.Add(data);
			}
		}

		/// <summary>
		/// pollOdds does nothing, so the server is never asked and these odds stay until they are
		/// replaced.
		/// </summary>
		public void pollOdds(IPlayer player, int lines) { }
		public string getOddsId() { return "TEST"; }
		public List<OddsData> getCurrentOdds() { return odds; }
		public FlyingSackData getSackOdds() { return sack; }
	}

	/// <summary>
	/// Six plain symbols, each of weight 1. This set fills the columns past the forced ones and is
	/// the base that tests extend with a scatter or a wild.
	/// </summary>
	static readonly object[] PLAIN = { OddsData.SYMBOLS.NORMAL_1, 1, OddsData.SYMBOLS.NORMAL_2, 1, OddsData.SYMBOLS.NORMAL_3, 1, OddsData.SYMBOLS.NORMAL_4, 1, OddsData.SYMBOLS.NORMAL_5, 1, OddsData.SYMBOLS.NORMAL_6, 1 };

	Machine machine;
	Player player;
	/// <summary>
	/// Filled by the handler that Enter adds: results counts displayed results and won sums their
	/// winAmount. A test can then expect the balance before, minus 25 per paid spin, plus won.
	/// </summary>
	ISpinResult lastResult;
	int results;
	long won;

	/// <summary>
	/// Enter runs the boot first, so every test starts from a fresh game on the normal lobby.
	/// </summary>
	void Enter(string tag) {
		GameHost.Boot();
		// The boot's interstitial and sale promo, if open, are closed first.
		for (int i = 0; i < 4 && UnityEngine.Object.FindObjectOfType<MelriRia.Screen>() != null; i++) {
			// FirstOrDefault with ?. means a screen without a Close item only costs one pass. The
			// loop stops after four passes, or earlier once no MelriRia.Screen is left.
			EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dUIItem>()).FirstOrDefault(item => item.gameObject.name == "Close")?.SimulateClick();
			EngineHost.Run(0.5f);
		}
		Press("machine_" + tag);
		EngineHost.Run(3f);
		machine = UnityEngine.Object.FindObjectOfType<Machine>();
		player = Field<Player>(machine, "m_Player");
		Field<MachineView>(machine, "m_MachineDirector").onDisplayResult += r => { lastResult = r; results++; won += r.winAmount; };
		EngineHost.Exceptions.Clear();
		// Exceptions from the boot and the entry are cleared, and the random seed is fixed, so
		// spins whose odds are not forced repeat from run to run.
		UnityEngine.Random.seed = 5;
	}

	/// <summary>
	/// Calls setOddsService by name on the service's runtime type. The cascade test uses the same
	/// call to put the server's odds back.
	/// </summary>
	void Odds(FixedOdds odds) {
		var service = Field<ISpinService>(machine, "m_SpinService");
		service.GetType().GetMethod("setOddsService").Invoke(service, new object[] { odds });
	}

	/// <summary>
	/// Fails with the item's name when SimulateClick reports the press was not taken.
	/// </summary>
	static void Press(string name) {
		Assert.True(Item(name).SimulateClick(), name + " takes no press");
	}

	static string Text(string name) {
		return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
	}

	bool Spinning {
		get { return Field<bool>(machine, "m_IsRequestingSpin"); }
	}

	/// <summary>Runs frames until the spin ends or the time is up; gives the game time taken.</summary>
	float RunUntilSpinEnds(float limit = 20f) {
		float start = Time.time;
		// Steps of 0.1 s, so the time returned can overshoot the real end by up to one step. If no
		// spin is running, it returns 0.
		while (Spinning && Time.time - start < limit)
			EngineHost.Run(0.1f);
		return Time.time - start;
	}

	/// <summary>Plays free spins out, pressing close on each big win screen they bring.</summary>
	void PlayOut() {
		// Runs half-second steps up to 120 s of game time. A WinBigScreen found on a step has its
		// close button pressed directly before that step runs.
		for (float waited = 0; Spinning && waited < 120f; waited += 0.5f) {
			WinBigScreen big = UnityEngine.Object.FindObjectOfType<WinBigScreen>();
			if (big != null)
				big.m_CloseButton.SimulateClick();
			EngineHost.Run(0.5f);
		}
	}

	[Fact]
	public void ASpinOnTheNormalMachineTakesBetTimesLinesPaysTheWinAndEnds() {
		Enter("normal");
		long before = player.getBalance();

		Press("Spin");
		RunUntilSpinEnds();
		EngineHost.Run(1.5f);

		Assert.False(Spinning);
		// The normal machine starts at bet 1 on 25 lines, so a spin costs 25.
		Assert.Equal(before - 25 + lastResult.winAmount, player.getBalance());
		Assert.Equal(player.getBalance().ToString("N0"), Text("Balance"));
		Assert.Equal("SPIN", Text("SpinText"));

		// A spin pressed while the win lines of 25 small wins animate runs one star a line and ends their animation.
		LineAnimator lines = Field<LineAnimator>(Field<SpinDirector>(Field<MachineView>(machine, "m_MachineDirector"), "spinDirector"), "m_lineAnimator");
		Odds(new FixedOdds(3, OddsData.SYMBOLS.NORMAL_8, 1));
		Press("Spin");
		RunUntilSpinEnds();
		Assert.True(lines.f_isDuringLineAnimation);
		// Now only column 0 is forced, so the next spin wins no line, and starting it must end the
		// previous spin's line animation.
		Odds(new FixedOdds(1, OddsData.SYMBOLS.NORMAL_8, 1));
		Press("Spin");
		EngineHost.Run(0.2f);
		// The 25 trails playing 0.2 s into that spin are one for each win line of the spin before.
		Assert.Equal(25, UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Count(p => p.isPlaying && p.name.StartsWith("Effect_LineDraw_trail")));
		RunUntilSpinEnds();
		Assert.Empty(lastResult.lineWinsList);
		Assert.False(lines.f_isDuringLineAnimation);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BetButtonsStepThroughTheBetsOfTheLevel() {
		Enter("normal");
		// Level 2 (the server's gift) unlocks bets 1 and 5.
		Assert.False(Item("BetDown").enabled);

		Press("BetUp");
		Assert.Equal("5", Text("Bet"));
		// TotalBet is the bet times 25 lines: 5 × 25 = 125. At the level's top bet, BetUp and
		// MaxBet turn off.
		Assert.Equal("125", Text("TotalBet"));
		Assert.False(Item("BetUp").enabled);
		Assert.False(Item("MaxBet").enabled);

		Press("BetDown");
		Assert.Equal("1", Text("Bet"));
		Press("MaxBet");
		Assert.Equal("5", Text("Bet"));
		// Index 1 is the second of the level's bets, which is 5.
		Assert.Equal(1, player.getLastBetIndex());

		Press("Spin");
		RunUntilSpinEnds();
		Assert.Equal(125, lastResult.bet * 25);
	}

	[Fact]
	public void HoldingSpinStartsAutoSpinAndAPressStopsIt() {
		Enter("normal");
		tk2dUIItem spin = Item("Spin");

		// Holding the press for 1.5 s of game time before release turns on auto spin. The 8 s that
		// follow then play more than one spin with no further press.
		spin.SimulateDown();
		EngineHost.Run(1.5f);
		spin.SimulateUp();
		EngineHost.Run(8f);

		Assert.Equal("Stop Auto", Text("AutoSpinText"));
		Assert.True(results > 1, "auto spin played " + results + " spins");
		Press("Spin");
		RunUntilSpinEnds();
		// After the stopping press the current spin finishes, and the count taken then must not
		// change over 5 more seconds.
		int played = results;
		EngineHost.Run(5f);

		Assert.Equal(played, results);
		Assert.Equal("Hold For Auto", Text("AutoSpinText"));
	}

	[Fact]
	public void StopSpinStopsTheReelsEarly() {
		Enter("normal");
		Press("Spin");
		// A spin left to run to its end is the baseline, and the stopped spin must end at least
		// 0.5 s sooner.
		float full = RunUntilSpinEnds();

		Press("Spin");
		// Half a second in, the button reads STOP, and a second press stops the reels.
		EngineHost.Run(0.5f);
		Assert.Equal("STOP", Text("SpinText"));
		Press("Spin");
		float stopped = RunUntilSpinEnds();

		Assert.True(stopped < full - 0.5f, "stopped " + stopped + " s, full " + full + " s");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BackReturnsToTheLobby() {
		Enter("normal");

		Press("Back");
		EngineHost.Run(1f);

		Assert.Null(UnityEngine.Object.FindObjectOfType<Machine>());
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Lobby>());
	}
	[Fact]
	public void ThreeScattersGiveFreeSpinsWithTheirScreenAndWildsStickThroughThem() {
		Enter("normal");
		// A scatter weight of 1000 against six weights of 1 makes a scatter 1000/1006 likely in
		// each of columns 0–2, so three scatters come almost surely.
		Odds(new FixedOdds(3, PLAIN.Concat(new object[] { OddsData.SYMBOLS.SCATTER, 1000 }).ToArray()));
		long before = player.getBalance();
		var wilds = new List<ResultSet>();
		Field<MachineView>(machine, "m_MachineDirector").onDisplayResult += r => wilds.Add(r.resultSet);

		Press("Spin");
		WinScatterScreen screen = WaitFor<WinScatterScreen>();
		Assert.Equal(5, screen.FreeSpins);
		Assert.Equal("5", Text("FreeSpinsAmount"));
		Assert.False(machine.machineGUI.spinButton.gameObject.activeInHierarchy);
		// The wild odds are set before Close, so the free spins that start on close can land
		// wilds.
		Odds(new FixedOdds(PLAIN.Concat(new object[] { OddsData.SYMBOLS.WILD, 1 }).ToArray()));
		Press("Close");
		PlayOut();

		// Six results: the paid spin and its five free spins.
		Assert.Equal(6, results);
		// One paid spin; the five free spins charge nothing.
		Assert.Equal(before - 25 + won, player.getBalance());
		Assert.Contains(wilds, r => r.actualSymbols.Any(column => column.Contains((int)OddsData.SYMBOLS.WILD)));
		// Each free spin is compared with the one before, from index 2 on, since index 0 is the
		// paid spin. A cell that held a wild must still hold one; the reels are 5 columns by 3
		// rows.
		for (int spin = 2; spin < wilds.Count; spin++)
			for (int col = 0; col < 5; col++)
				for (int row = 0; row < 3; row++)
					if (wilds[spin - 1].actualSymbols[col][row] == (int)OddsData.SYMBOLS.WILD)
						Assert.Equal((int)OddsData.SYMBOLS.WILD, wilds[spin].actualSymbols[col][row]);
		// At the end, the machine holds one sticky wild for each wild on the last result's reels.
		Assert.Equal(lastResult.resultSet.actualSymbols.Sum(column => column.Count(symbol => symbol == (int)OddsData.SYMBOLS.WILD)), machine.StickyWildSymbols.Count);
		Assert.True(machine.machineGUI.spinButton.gameObject.activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FiveJackpotsPayTheJackpotOnceWithItsScreenAndResetIt() {
		Enter("normal");
		// JACKPOT at weight 1000 against NORMAL_8 at weight 1 in all five columns makes five
		// jackpots on a line almost certain.
		Odds(new FixedOdds(OddsData.SYMBOLS.JACKPOT, 1000, OddsData.SYMBOLS.NORMAL_8, 1));
		long before = player.getBalance();

		Press("Spin");
		JackpotWinScreen screen = WaitFor<JackpotWinScreen>();
		long jackpot = screen.WinAmount;
		Assert.Equal(lastResult.jackpotWin, jackpot);
		Assert.Equal(jackpot.ToString("N0"), screen.m_WinAmountLayer.text);
		EngineHost.Run(10.5f);
		// The jackpot of 40,000 bets is a mega win: its screen rolls up, then takes two presses.
		WaitFor<WinBigScreen>();
		EngineHost.Run(12f);
		Press("Close");
		RunUntilSpinEnds();
		EngineHost.Run(1.5f);

		// The jackpot is part of winAmount, so the one paid spin changes the balance by −25 +
		// winAmount.
		Assert.Equal(before - 25 + lastResult.winAmount, player.getBalance());
		Assert.True(lastResult.winAmount >= jackpot);
		Assert.True(Field<MachineData>(machine, "m_MachineData").Jackpot < 1001000);
		Assert.Equal(player.getBalance().ToString("N0"), Text("Balance"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AMegaWinRollsUpOnItsScreenAndClosesAfterItsTransition() {
		Enter("normal");
		Odds(new FixedOdds(OddsData.SYMBOLS.NORMAL_1, 1));
		long before = player.getBalance();

		Press("Spin");
		WinBigScreen screen = WaitFor<WinBigScreen>();
		Assert.Equal(BIG_WIN_TYPE.MEGA_WIN, lastResult.bigWinType);
		// The first Close during the roll-up leaves the screen open. After 12 s the full amount
		// shows, and two more presses close it.
		Press("Close");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<WinBigScreen>());
		EngineHost.Run(12f);
		Assert.Equal(lastResult.winAmount.ToString("N0"), Text("WinAmount"));
		Assert.Contains("StartTransitionToMega", screen.bigWinAnimator.triggers);
		Press("Close");
		Press("Close");
		RunUntilSpinEnds();

		Assert.Null(UnityEngine.Object.FindObjectOfType<WinBigScreen>());
		Assert.Equal(before - 25 + lastResult.winAmount, player.getBalance());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LevelUpShowsItsScreenAndPaysItsBonusOnceOnClose() {
		Enter("normal");
		Odds(new FixedOdds(PLAIN));
		int level = player.getLevel();
		// Brings the score to 25 below what the next level needs, an amount this one spin is
		// expected to cover.
		player.addScore((long)LevelComponent.getLevelUpNeededScore(level) - 25);

		Press("Spin");
		LevelUpScreen screen = WaitFor<LevelUpScreen>();
		Assert.Equal((level + 1).ToString(), screen.levelText.text);
		long afterSpin = player.getBalance();
		EngineHost.Run(3.5f);
		// The bonus is 300 + 50 × level: from level 2 that is 300 + 100 = 400. It is paid on
		// Close, after afterSpin was read.
		Assert.Equal((300 + 50 * level).ToString(), screen.bonusText.text);
		Press("Close");
		RunUntilSpinEnds();
		EngineHost.Run(2f);

		Assert.Equal(level + 1, player.getLevel());
		Assert.Equal(afterSpin + 300 + 50 * level, player.getBalance());
		Assert.Equal((level + 1).ToString(), Text("Level"));
	}

	[Fact]
	public void AFlyingSackFliesOnItsScreenAndItsCoinsArePaidOnce() {
		Enter("normal");
		var odds = new FixedOdds(PLAIN);
		// Both sack tests fit an amount of the sack value times the 25 total bet: 10 gives 250
		// here, and 1 gives 25 in the cascade test.
		odds.sack = new FlyingSackData { probability = 0, minIntervalBetweenSacks = 0, minWinAmount = 10, maxWinAmount = 10 };
		Odds(odds);
		long before = player.getBalance();

		Press("Spin");
		WaitFor<FlyingSackScreen>();
		Assert.Equal("250", Text("SackAmount"));
		Press("Sack");
		RunUntilSpinEnds();
		EngineHost.Run(2f);

		Assert.Null(UnityEngine.Object.FindObjectOfType<FlyingSackScreen>());
		Assert.Equal(250, lastResult.flyingSackWinAmount);
		Assert.Equal(before - 25 + lastResult.winAmount, player.getBalance());
		Assert.Equal(lastResult.winAmount.ToString("N0"), Text("Win"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheClassicMachineSpinsItsOneLineAndShowersCoinsOnAWin() {
		Enter("classic");
		// The classic machine has one line, so a spin at bet 1 costs 1.
		Odds(new FixedOdds(OddsData.SYMBOLS.NORMAL_3, 1));
		long before = player.getBalance();

		Press("Spin");
		RunUntilSpinEnds();
		EngineHost.Run(1f);

		Assert.Equal(15, lastResult.winAmount);
		Assert.Equal(before - 1 + 15, player.getBalance());
		Assert.Contains("showCoins_6sec", GameObject.Find("coin_fall").GetComponent<Animator>().triggers);
		Assert.Equal(25, player.getScore());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheCascadeMachinePaysEveryStepOfItsCascade() {
		Enter("cascade");
		long before = player.getBalance();

		// A spin that wins on every line cascades once, the refill wins nothing, and that last step pays the opening spin's sack.
		var service = Field<ISpinService>(machine, "m_SpinService");
		// The server's odds service is kept so it can be put back after the forced spins.
		object serverOdds = Field<IOddsService>(service, "oddService");
		var odds = new FixedOdds(3, OddsData.SYMBOLS.NORMAL_8, 1);
		odds.sack = new FlyingSackData { probability = 0, minIntervalBetweenSacks = 0, minWinAmount = 1, maxWinAmount = 1 };
		Odds(odds);
		// After each displayed result, this handler swaps in odds with only column 0 forced. The
		// cascade's refill then wins no line, and the cascade ends after two results.
		MachineView.OnDisplayResult refill = r => odds.odds = new FixedOdds(1, OddsData.SYMBOLS.NORMAL_8, 1).odds;
		Field<MachineView>(machine, "m_MachineDirector").onDisplayResult += refill;
		Press("Spin");
		// The display shows the 25 lines one by one.
		RunUntilSpinEnds(60f);
		// Two results: the opening spin and its one cascade step.
		Assert.Equal(2, results);
		Assert.Equal(25, lastResult.flyingSackWinAmount);
		Assert.Equal(before - 25 + lastResult.winAmount, player.getBalance());
		Field<MachineView>(machine, "m_MachineDirector").onDisplayResult -= refill;
		// With the handler removed and the server's odds back, four ordinary spins must each
		// change the balance by −25 + their win.
		service.GetType().GetMethod("setOddsService").Invoke(service, new[] { serverOdds });

		for (int spin = 0; spin < 4; spin++) {
			long start = player.getBalance();
			Press("Spin");
			RunUntilSpinEnds();
			Assert.Equal(start - 25 + lastResult.winAmount, player.getBalance());
		}

		Assert.Empty(EngineHost.Exceptions);
	}

}
