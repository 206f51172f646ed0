using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriRia;
using MelriRia.Bonuses;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// Each bonus game opened from its sample machine by a spin of bonus symbols (the spin service is
/// handed odds of bonus symbols only, as the server's odds would be), played through its items
/// until it closes and the bonus win is shown.
/// </summary>
public class BonusTests {

	class BonusOdds : IOddsService {
		public void pollOdds(IPlayer player, int lines) { }
		public string getOddsId() { return "TEST"; }
		public FlyingSackData getSackOdds() { return new FlyingSackData { probability = 0, minIntervalBetweenSacks = int.MaxValue }; }

		// A column holds one bonus symbol at most; the rest of each column is a symbol of its own, so no line wins.
		public List<OddsData> getCurrentOdds() {
			var odds = new List<OddsData>();
			for (int column = 0; column < 5; column++) {
				odds.Add(new OddsData());
				odds[column].setOddForSymbol(OddsData.SYMBOLS.BONUS, 10);
				odds[column].setOddForSymbol(OddsData.SYMBOLS.NORMAL_1 + column, 1);
			}
			return odds;
		}
	}

	Machine machine;
	Player player;
	ISpinResult result;
	long balance;

	int Score {
		get { return Field<BonusWin>(machine, "m_BonusWin").getBonusScore(); }
	}

	/// <summary>Enters the machine from the lobby, spins bonus symbols and gives the game that opens.</summary>
	T Open<T>(string tag) where T : Component {
		GameHost.Boot();
		Click("machine_" + tag);
		EngineHost.Run(3f);
		machine = UnityEngine.Object.FindObjectOfType<Machine>();
		player = Field<Player>(machine, "m_Player");
		var service = Field<ISpinService>(machine, "m_SpinService");
		service.GetType().GetMethod("setOddsService").Invoke(service, new object[] { new BonusOdds() });
		Field<MachineView>(machine, "m_MachineDirector").onDisplayResult += r => result = r;
		balance = player.getBalance();
		EngineHost.Exceptions.Clear();
		Click("Spin");
		return WaitFor<T>(20f);
	}

	static void Click(string name) {
		Item(name).SimulateClick();
	}

	/// <summary>Until the game closes: presses the item the pick gives, if any, then runs half a second.</summary>
	static void Play(Component game, Func<Component> pick) {
		for (float t = 0; game != null; t += 0.5f) {
			Assert.True(t < 300, game.name + " did not close");
			Component item = pick();
			if (item is tk2dButton)
				((tk2dButton)item).SimulateClick();
			else if (item != null)
				item.GetComponent<tk2dUIItem>().SimulateClick();
			EngineHost.Run(0.5f);
		}
	}

	/// <summary>
	/// The game's total shows the bonus score; then the bonus win is shown, its screen and those
	/// after it are closed, and the balance holds the spin's win once.
	/// </summary>
	void Finish(tk2dTextMesh total) {
		Assert.Equal(Score.ToString("N0"), total.text);
		WinBonusScreen win = WaitFor<WinBonusScreen>(5f);
		Assert.Equal(Field<BonusWin>(machine, "m_BonusWin").getWinAmount().ToString("N0"), win.m_TextBonusWin.text);
		for (float t = 0; Field<bool>(machine, "m_IsRequestingSpin"); t += 0.5f) {
			Assert.True(t < 60, "the spin did not end");
			tk2dUIItem close = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dUIItem>()).FirstOrDefault(i => i.gameObject.name == "Close");
			if (close != null)
				close.SimulateClick();
			EngineHost.Run(0.5f);
		}
		EngineHost.Run(1.5f);
		Assert.Equal(balance - 25 + result.winAmount, player.getBalance());
		Assert.Equal(player.getBalance().ToString("N0"), GameObject.Find("Balance").GetComponent<tk2dTextMesh>().text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PyramidBricksRevealTheScoreLayerByLayer() {
		var game = Open<PyramidBonus>("normal");
		tk2dTextMesh total = game.scoreText;
		Play(game, () => game.GetComponentsInChildren<Brick>().FirstOrDefault(b => b.isEnabled));
		Finish(total);
	}

	[Fact]
	public void CatsRevealTheScoreUntilACatWithoutAPrize() {
		var game = Open<CatBonus>("cat");
		Cat[] cats = game.GetComponentsInChildren<Cat>();
		int pressed = 0;
		Play(game, () => cats[Math.Min(pressed++, cats.Length - 1)]);
		Finish(game.scoreText);
	}

	[Fact]
	public void FortuneCookiesRevealTheScoreThroughTheVipRound() {
		var game = Open<FortuneCookies>("cookies");
		Play(game, () => game.GetComponentsInChildren<Cookie>().FirstOrDefault(c => c.cookieButton.enabled));
		Finish(game.scoreText);
	}

	[Fact]
	public void MythologyCloudsRevealTheScoreRowByRow() {
		var game = Open<MythologyBonus>("mythology");
		Play(game, () => Field<CloudRow[]>(game, "m_cloudRows")[Field<int>(game, "m_currentCloudRowIndex")].getAllClouds()[0]);
		Finish(game.scoreText);
	}

	[Fact]
	public void MoneyJarGuessesPayTheWonJars() {
		var game = Open<MoneyJar>("moneyjar");
		Play(game, () => game.o_option_1_btn);
		Finish(game.o_TotalScoreText);
	}

	[Fact]
	public void RockPaperScissorsPaysAPrizePerClashWon() {
		var game = Open<RockPaperScissors>("rps");
		Play(game, () => game.GetComponentInChildren<WeaponSelectButton>());
		Finish(game.scoreText);
	}

	[Fact]
	public void SixCardsRevealTheScoreAcrossShuffles() {
		var game = Open<SixCardBonus>("sixcard");
		Play(game, () => game.GetComponentsInChildren<GameCard>().FirstOrDefault(c => c.cardButton.enabled));
		Finish(game.scoreText);
	}

	[Fact]
	public void TreasureCardsRevealTheScoreAcrossRounds() {
		var game = Open<TreasureHunt>("treasure");
		// The lever cards fly in first (a press in flight would be paid again by the landing).
		EngineHost.Run(1f);
		Play(game, () => game.GetComponentsInChildren<tk2dUIItem>().FirstOrDefault(i => i.enabled));
		Finish(game.scoreText);
	}

	[Fact]
	public void PinataHitsRevealTheScoreUntilItBreaks() {
		var game = Open<PinataGameController>("pinata");
		Play(game, () => game._startDialog.gameObject.activeSelf ? (Component)game._startDialog._goButton : game._leftHitButton);
		Finish(game._scoreBar._scoreTextMesh);
	}

	[Fact]
	public void LuckyRainbowsPotCatchesTheScoreUnderTheTappedRainbow() {
		var game = Open<LuckyRainbowsController>("rainbows");
		Bounds rainbow = game._rainbows[1].GetComponent<Collider2D>().bounds;
		EngineHost.PressMouseButton(0, Camera.main.WorldToScreenPoint(rainbow.center));
		Play(game, () => null);
		Assert.Equal(game._potsPlaceholders[1].transform.position, game._potObject.transform.position);
		Finish(game._scoreAmountTextObject.GetComponent<tk2dTextMesh>());
	}

	static int Sum(List<BonusResultEntry> entries) {
		return entries.Where(e => e.EntryType == BonusEntryType.DecimalValue).Sum(e => (int)e.EntryValue);
	}

	[Fact]
	public void GeneratorsSplitEveryScoreIntoPrizesThatAddUpToIt() {
		var cards = new List<int> { 25, 50, 75, 125 };
		foreach (int denomination in new[] { 10, 25 }) {
			for (int score = 75 / denomination * denomination + denomination; score < 625; score += denomination) {
				for (int i = 0; i < 100; i++) {
					var pinata = new LimitedLengthBonusResultsGenerator { MinimumLengthStrip = 20, isMinLengthStripRequest = true };
					Assert.Equal(score, Sum(pinata.GenerateBonusResults(score, 60, denomination)));
					var completion = new LimitedLengthBonusResultsGeneratorWithCompletionReward().GenerateBonusResults(score, 3, denomination);
					Assert.Equal(score, Sum(completion));
					// One prize a round, a fourth for the completion: three never comes (MoneyJar, RockPaperScissors).
					Assert.NotEqual(3, completion.Count);
					if (denomination == 25) {
						Assert.Equal(score, Sum(new LimitedLengthWithLevelsBonusResultsGenerator().GenerateBonusResults(score, 11, 25)));
						var cardEntries = new UnlimitedLengthWithInventoryBonusResultsGenerator().GenerateBonusResult(score, cards);
						Assert.Equal(score, Sum(cardEntries));
						// A reshuffle (AGAIN) is never the last card: nothing would follow it.
						Assert.Equal(BonusEntryType.DecimalValue, cardEntries.Last().EntryType);
					}
				}
			}
		}
		// A fixed strip of no entries still pays the score.
		var empty = System.Threading.Tasks.Task.Run(() => new LimitedLengthBonusResultsGenerator { isFixedLengthStripRequest = true }.GenerateBonusResults(50, 0, 25));
		Assert.True(empty.Wait(10000), "the generator did not end");
		Assert.Equal(50, Sum(empty.Result));
	}

	[Fact]
	public void TheCardsGeneratorEndsOnAScoreItsValuesCannotMake() {
		var entries = new UnlimitedLengthWithInventoryBonusResultsGenerator().GenerateBonusResult(80, new List<int> { 25, 50, 75, 125 });
		Assert.Equal(75, Sum(entries));
	}
}
