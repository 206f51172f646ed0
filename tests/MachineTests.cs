using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriRia;
using UnityEngine;
using Xunit;

/// <summary>
/// The sample machines entered from the lobby and played through their GUI. Where a job needs a
/// given outcome, the machine's spin service is handed fixed odds, as the server's odds would be.
/// </summary>
public class MachineTests {
	const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	/// <summary>Odds that give every column the named symbols with the given weights.</summary>
	class FixedOdds : IOddsService {
		public List<OddsData> odds = new List<OddsData>();
		public FlyingSackData sack = new FlyingSackData { probability = 0, minIntervalBetweenSacks = int.MaxValue };

		public FixedOdds(params object[] symbolsAndWeights) {
			for (int column = 0; column < 5; column++) {
				var data = new OddsData();
				for (int i = 0; i < symbolsAndWeights.Length; i += 2)
					data.setOddForSymbol((OddsData.SYMBOLS)symbolsAndWeights[i], (int)symbolsAndWeights[i + 1]);
				odds.Add(data);
			}
		}

		public void pollOdds(IPlayer player, int lines) { }
		public string getOddsId() { return "TEST"; }
		public List<OddsData> getCurrentOdds() { return odds; }
		public FlyingSackData getSackOdds() { return sack; }
	}

	Machine machine;
	Player player;
	ISpinResult lastResult;
	int results;

	static T Field<T>(object target, string name) {
		return (T)target.GetType().GetField(name, ANY).GetValue(target);
	}

	void Enter(string tag) {
		GameHost.Boot();
		Press("machine_" + tag);
		EngineHost.Run(3f);
		machine = UnityEngine.Object.FindObjectOfType<Machine>();
		player = Field<Player>(machine, "m_Player");
		Field<MachineView>(machine, "m_MachineDirector").onDisplayResult += r => { lastResult = r; results++; };
		EngineHost.Exceptions.Clear();
	}

	void Odds(FixedOdds odds) {
		var service = Field<ISpinService>(machine, "m_SpinService");
		service.GetType().GetMethod("setOddsService").Invoke(service, new object[] { odds });
	}

	static void Press(string name) {
		Assert.True(Item(name).SimulateClick(), name + " takes no press");
	}

	static tk2dUIItem Item(string name) {
		return EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dUIItem>()).First(i => i.gameObject.name == name);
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
		while (Spinning && Time.time - start < limit)
			EngineHost.Run(0.1f);
		return Time.time - start;
	}

	/// <summary>Runs frames until a view of that name is open, then gives its component.</summary>
	static T WaitFor<T>(float limit = 10f) where T : Component {
		for (float waited = 0; waited < limit; waited += 0.1f) {
			T found = UnityEngine.Object.FindObjectOfType<T>();
			if (found != null)
				return found;
			EngineHost.Run(0.1f);
		}
		throw new Exception(typeof(T).Name + " did not open");
	}

	[Fact]
	public void ASpinOnTheNormalMachineTakesBetTimesLinesPaysTheWinAndEnds() {
		Enter("normal");
		long before = player.getBalance();

		Press("Spin");
		RunUntilSpinEnds();
		EngineHost.Run(1.5f);

		Assert.False(Spinning);
		Assert.Equal(before - 25 + lastResult.winAmount, player.getBalance());
		Assert.Equal(player.getBalance().ToString("N0"), Text("Balance"));
		Assert.Equal("SPIN", Text("SpinText"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BetButtonsStepThroughTheBetsOfTheLevel() {
		Enter("normal");
		// Level 2 (the server's gift) unlocks bets 1 and 5.
		Assert.False(Item("BetDown").enabled);

		Press("BetUp");
		Assert.Equal("5", Text("Bet"));
		Assert.Equal("125", Text("TotalBet"));
		Assert.False(Item("BetUp").enabled);
		Assert.False(Item("MaxBet").enabled);

		Press("BetDown");
		Assert.Equal("1", Text("Bet"));
		Press("MaxBet");
		Assert.Equal("5", Text("Bet"));
		Assert.Equal(1, player.getLastBetIndex());

		Press("Spin");
		RunUntilSpinEnds();
		Assert.Equal(125, lastResult.bet * 25);
	}

	[Fact]
	public void HoldingSpinStartsAutoSpinAndAPressStopsIt() {
		Enter("normal");
		tk2dUIItem spin = Item("Spin");

		spin.SimulateDown();
		EngineHost.Run(1.5f);
		spin.SimulateUp();
		EngineHost.Run(8f);

		Assert.Equal("Stop Auto", Text("AutoSpinText"));
		Assert.True(results > 1, "auto spin played " + results + " spins");
		Press("Spin");
		RunUntilSpinEnds();
		int played = results;
		EngineHost.Run(5f);

		Assert.Equal(played, results);
		Assert.Equal("Hold For Auto", Text("AutoSpinText"));
	}

	[Fact]
	public void StopSpinStopsTheReelsEarly() {
		Enter("normal");
		Press("Spin");
		float full = RunUntilSpinEnds();

		Press("Spin");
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
}
