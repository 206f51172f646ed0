using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the machine tests rest on, with the sample NORMAL machine's settings: pay table and
/// lines, special symbols, levels and the bets they unlock.
/// </summary>
public class SpinRulesTests {
	static MachineSettings Settings(string tag) {
		GameHost.Boot();
		var settings = new GameObject("machine").AddComponent<MachineSettings>();
		settings.MACHINE_TAG = tag;
		settings.Deserialize();
		return settings;
	}

	/// <summary>The result of bet 2 on 25 lines for a grid given row by row, top row first.</summary>
	static SpinResult Calculate(MachineSettings settings, long jackpot, params string[] rows) {
		var calculator = new SpinResultsCalcualtor(new PayTable(settings), 25, settings.BONUS_CONFIGURATION, settings.GetMachineTableDimensions(), settings.MACHINE_TABLE_TYPE);
		string[][] grid = Enumerable.Range(0, 5).Select(col => rows.Select(row => row.Split(' ')[col]).ToArray()).ToArray();
		var resultSet = new ResultSet(settings.HEIGHT_CONFIGURATION);
		resultSet.setActualAndVisibleSymbols(grid);
		return calculator.calculate(resultSet, 2, 25, jackpot, 0);
	}

	[Fact]
	public void LinesPayFromTheFirstReelAndWildsTakeTheSymbolAfterThem() {
		var settings = Settings("machine_normal");

		// Middle row: wild, wild, NORMAL_3, NORMAL_3, NORMAL_6 pays NORMAL_3 four of a kind (100) on line 0.
		SpinResult result = Calculate(settings, 0,
			"NORMAL_1 NORMAL_2 NORMAL_4 NORMAL_5 NORMAL_7",
			"WILD WILD NORMAL_3 NORMAL_3 NORMAL_6",
			"NORMAL_2 NORMAL_4 NORMAL_5 NORMAL_8 NORMAL_1");

		LineWinData line = result.lineWinsList.Single(l => l.winningLine == 0);
		Assert.Equal(OddsData.SYMBOLS.NORMAL_3, line.symbolType);
		Assert.Equal(4, line.winningSymbols.Count);
		Assert.Equal(200, line.winAmount);
		// Line 3 (top, middle, bottom, middle, top): NORMAL_1 and a wild pay NORMAL_1 twice.
		Assert.Equal(14, result.lineWinsList.Single(l => l.winningLine == 3).winAmount);
		Assert.Equal(result.lineWinsList.Sum(l => l.winAmount), result.winAmount);
		Assert.Equal(BIG_WIN_TYPE.BIG_WIN, result.bigWinType);
	}

	[Fact]
	public void ASpecialSymbolEndsALineAndPaysByItsCountAnywhere() {
		var settings = Settings("machine_normal");

		SpinResult result = Calculate(settings, 1000000,
			"SCATTER NORMAL_2 SCATTER NORMAL_5 SCATTER",
			"NORMAL_1 NORMAL_1 JACKPOT JACKPOT JACKPOT",
			"NORMAL_2 JACKPOT NORMAL_5 NORMAL_8 NORMAL_1");

		// Three scatters give five free spins and no coins; four jackpots pay half the jackpot;
		// on the middle row NORMAL_1 twice before a jackpot pays 7.
		Assert.True(result.hasScatter);
		Assert.Equal(5, result.freeSpins);
		Assert.True(result.hasJackpot);
		Assert.Equal(500000, result.jackpotWin);
		Assert.Equal(14, result.lineWinsList.Single(l => l.winningLine == 0).winAmount);
		Assert.Equal(500000 + result.lineWinAmount, result.winAmount);
		Assert.Equal(BIG_WIN_TYPE.MEGA_WIN, result.bigWinType);
	}

	[Fact]
	public void BonusSymbolsPayTheBonusScoreTimesTheirMultiplierAndTheBet() {
		var settings = Settings("machine_normal");

		SpinResult result = Calculate(settings, 0,
			"BONUS NORMAL_2 BONUS NORMAL_5 BONUS",
			"NORMAL_4 NORMAL_1 NORMAL_6 NORMAL_7 NORMAL_2",
			"NORMAL_2 BONUS NORMAL_5 NORMAL_8 NORMAL_1");

		Assert.True(result.hasBonus);
		// Four bonus symbols: multiplier 2.
		Assert.Equal(2, result.bonusResult.bonusMultiplier);
		Assert.Equal(0, result.bonusResult.bonusScore % 25);
		Assert.Equal(result.bonusResult.bonusScore * 2 * 2, result.bonusResult.bonusWin);
		Assert.Equal(result.bonusResult.bonusWin + result.lineWinAmount, result.winAmount);
	}

	[Fact]
	public void FreeSpinsChargeNothingAndScoreStillCounts() {
		var settings = Settings("machine_normal");
		var player = new Player();
		var service = new SpinService(settings, new MachineData(settings.MACHINE_TAG));
		service.setPlayer(player);
		UnityEngine.Random.seed = 11;
		// Spin until a scatter lands, then the free spins it gives are played for nothing.
		for (int spin = 0; spin < 1000 && service.getCurrentFreeSpins() == 0; spin++)
			service.spin(1, 25);
		int free = service.getCurrentFreeSpins();
		Assert.True(free > 0, "no scatter in a thousand spins");

		long score = player.getScore();
		long before = player.getBalance();
		ISpinResult result = service.spin(1, 25);

		Assert.Equal(before + result.winAmount, player.getBalance());
		Assert.Equal(free - 1 + result.freeSpins, service.getCurrentFreeSpins());
		Assert.Equal(score + 25, player.getScore());
		Assert.True(service.stickWilds);
	}

	[Fact]
	public void LevelsNeedMoreScoreEachAndUnlockBiggerBets() {
		Assert.Equal(200, LevelComponent.getLevelUpNeededScore(1));
		Assert.Equal(1400, LevelComponent.getLevelUpNeededScore(2));
		Assert.Equal(800, LevelComponent.getLevelUpBonus(10));
		Assert.Equal(1250, LevelComponent.getLevelUpBonus(15));
		Assert.Equal(new[] { 1 }, LevelComponent.getBetsUnlockedForLevel(1));
		Assert.Equal(new[] { 1, 5, 10, 20, 50 }, LevelComponent.getBetsUnlockedForLevel(6));
		Assert.True(LevelComponent.hasBetUnlock(7));
		Assert.False(LevelComponent.hasBetUnlock(8));

		GameHost.Boot();
		var player = new Player();
		player.addScore(1500 - player.getScore());
		int level = player.getLevel();
		player.levelUp();
		Assert.Equal(level + 1, player.getLevel());
		Assert.Equal(1500 - (long)LevelComponent.getLevelUpNeededScore(level), player.getScore());
	}
}
