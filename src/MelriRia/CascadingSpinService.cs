/*
 * Runs cascading slot spins. A paid or free spin draws a fresh grid, and each later step removes
 * the winning symbols, drops the rest down and refills the gaps, repeating until a step has no
 * line wins. CascadingSpinService keeps the sequence state between calls: whether a cascade is
 * running, the last grid, its winning lines, the accumulated win and the remaining free spins.
 * Spin calls for the same player must therefore follow one another in order. Each step is scored
 * by SpinResultsCalcualtor using CascadingPayTable, which fills a row of payouts for every listed
 * symbol per table layout and sets two payout thresholds.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;
using Random = UnityEngine.Random;


public class CascadingSpinService : ISpinService
{
	protected SymbolsGenerator symbolsGenerator;
	protected IOddsService oddService;
	protected SpinResultsCalcualtor spinResultsCalculator;
	protected FlyingSackGenerator sackGenerator;
	
	protected MachineSettings machineSettings;
	protected IMachineData machineData;
	
	/* State Variables */
	private IPlayer player;

	/// <summary>
	/// Odds are polled again on every eighth counted spin start; cascade steps do not advance the
	/// counter.
	/// </summary>
	private static int ODDS_REQUEST_RATE = 8;
	private int spinsFromLastOddsPolling;

	public int lineNumberScoreFactor { get; set; }

	private int freeSpins;
	/// <summary>
	/// Counts spin starts since a flying sack was last shown; it is fed to the sack generator and
	/// reset to zero when a result displays the sack.
	/// </summary>
	private int spinsFromLastSack;

	/// <summary>
	/// Sum of everything paid across the current sequence; reset at the start of each non-cascade
	/// spin and written into the final step's winAmount.
	/// </summary>
	private long accumulatedWin;

	private ResultSet lastResultSet;

	/// <summary>
	/// isCascading, lastResultSet and winningItems carry one step into the next: while isCascading
	/// is true, the next spin call collapses lastResultSet's grid using winningItems instead of
	/// drawing a new grid and charging.
	/// </summary>
	private bool isCascading;
	private List<LineWinData> winningItems;

	// This is the win without the multiplier, for analytical purposes;
	int preMultiplierWin;
	
	
	public CascadingSpinService(MachineSettings machineSettings, IMachineData machineData)
	{
		lineNumberScoreFactor = 1;
		this.machineData = machineData;
		this.machineSettings = machineSettings;

 		// The odds service built here can be replaced through setOddsService. setPlayer polls
 		// whichever service is in place at that moment, so a service swapped in afterwards is not
 		// polled until the next eighth spin.
 		oddService = new OddService (machineSettings.JACKPOT_CONFIGURATION.hasJackpot,
			machineSettings.MACHINE_TABLE_TYPE, machineSettings.MACHINE_TYPE, machineSettings.IsTallWilds(),
			machineSettings.ENABLE_STICKY_WILDS,machineSettings.HEIGHT_CONFIGURATION);

		symbolsGenerator = new SymbolsGenerator();

		spinResultsCalculator = new SpinResultsCalcualtor(new CascadingPayTable(machineSettings),
			machineSettings.LOWEST_BONUS_DENOMINATION, machineSettings.BONUS_CONFIGURATION,
			machineSettings.GetMachineTableDimensions(), machineSettings.MACHINE_TABLE_TYPE);
			
		sackGenerator = new FlyingSackGenerator();
	}


	public void setOddsService (IOddsService oddsService)
	{
		oddService = oddsService;
	}

	
	/// <summary>
	/// Must run before spin, which charges, pays and scores through player.
	/// </summary>
	public void setPlayer (IPlayer player)
	{
		this.player = player;
		oddService.pollOdds (player, (int)machineSettings.NUMBER_OF_LINES);
	}


	public virtual ResultSet getResultSet (int columns, int rows)
	{
		List<OddsData> odds = oddService.getCurrentOdds ();

		ResultSet resultSet = new ResultSet (machineSettings.HEIGHT_CONFIGURATION);
		resultSet.setActualAndVisibleSymbols (symbolsGenerator.generate (columns, rows, odds, machineSettings.HEIGHT_CONFIGURATION));
		// The sack win is generated here but only paid by the second calculate() call, on the step
		// that ends the sequence. A cascade refill builds a new ResultSet and carries it over.
		resultSet.flyingSackWinAmountBeforeMult = sackGenerator.GenerateSackWin (oddService.getSackOdds (), spinsFromLastSack);
		return resultSet;
	}
	
	/// <summary>
	/// Marks every winning cell as -1 directly in the array passed in, since newResultSet is the
	/// same reference. It then rebuilds each column with the surviving symbols pushed to the
	/// high-index end and -1 gaps at the low-index start. A cell on several lines counts once.
	/// Example: a column {3, 5, 7} with a win at index 1 becomes {3, -1, 7} and then {-1, 3, 7}.
	/// </summary>
	public int[][] collapseResultSet(int[][] resultSet, List<LineWinData> lineWins)
	{
		int[][] newResultSet = resultSet;
		List<Vector2> removedWinSpots = new List<Vector2>();

		foreach (LineWinData lineWin in lineWins)
		{
			foreach (Vector2 win in lineWin.winningSymbols)
			{
				newResultSet[(int)win.x][(int)win.y] = -1;
				if (!removedWinSpots.Contains(win))
				{
					removedWinSpots.Add(win);
				}
			}
		}

		int[] itemsToRemoveByColumn = new int[resultSet.Length];
		foreach (Vector2 win in removedWinSpots)
		{
			itemsToRemoveByColumn[(int)win.x]++;
		}

		int[][] finalResultset = new int[resultSet.Length][];
		for (int i = 0; i < finalResultset.Length; i++)
		{
			finalResultset[i] = new int[resultSet[i].Length];
		}

		for (int i = 0; i < newResultSet.Length; i++)
		{
			for (int j = 0; j < itemsToRemoveByColumn[i]; j++)
			{
				finalResultset[i][j] = -1;
			}
			// Reads resultSet, which already holds the -1 marks, so only unremoved symbols are
			// kept, in their original order.
			List<int> ColumnItems = new List<int>();
			for (int k = 0; k < resultSet[i].Length; k++)
			{
				if (resultSet[i][k] != -1)
				{
					ColumnItems.Add(resultSet[i][k]);
				}
			}

			int startingPoint = itemsToRemoveByColumn[i];
			for (int j = 0; j < ColumnItems.Count; j++)
			{
				finalResultset[i][startingPoint] = ColumnItems[j];
				startingPoint++;
			}
		}

		return finalResultset;
	}


	public ISpinResult spin(int bet, int lines)
	{
		return this.spin(bet, lines, true);
	}


	/// <summary>
	/// True while free spins remain or a cascade is pending; spin uses it to set isLastInSequence.
	/// </summary>
	public bool hasFollowUpSpin ()
	{
		if (0 < freeSpins || isCascading)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// A pending cascade takes precedence: this returns false even with free spins left, because
	/// the next call continues the cascade without using a free spin.
	/// </summary>
	public bool isFollowUpSpinScatter()
	{
		if (isCascading)
			return false;
		else
		{
			if (0 < freeSpins)
				return true;
			else
				return false;
		}
	}

	public int getCurrentFreeSpins ()
	{
		return freeSpins;
	}

	/// <summary>
	/// consumeBalance only gates the polling and sack counters; the public overload always passes
	/// true.
	/// </summary>
	private CascadingSpinResult spin(int bet, int lines, bool consumeBalance)
	{
		CascadingSpinResult result;
		
		ResultSet resultSet;
		
		if (!isCascading)
		{
			// The free spin count, the charge and the counters apply only when a new sequence
			// starts, so cascade steps never use a free spin or cost the stake.
			accumulatedWin = 0;
			
			if (consumeBalance)
			{
				spinsFromLastOddsPolling++;
				spinsFromLastSack++;

				if (spinsFromLastOddsPolling % ODDS_REQUEST_RATE == 0)
				{
					oddService.pollOdds(player, lines);
				}	
			}
		
			// Holds the stake for the spin report, or zero on a free spin, when no balance is
			// taken.
			preMultiplierWin = bet * lines;
			
			if (0 < freeSpins)
			{
				preMultiplierWin = 0;
				freeSpins--;
			}
			else
			{
				player.addBalance (-bet * lines);
			}

			
			MachineTableDimensions dims = machineSettings.GetMachineTableDimensions();
			resultSet = getResultSet(dims.numOfColumns, dims.numOfRows);
		}
		else
		{
			// collapseResultSet modifies lastResultSet.actualSymbols, so the previous step's grid
			// is left with -1 in its won cells; the collapsed grid goes to the symbol generator
			// for the refill.
			int[][] newResultSet = collapseResultSet(lastResultSet.actualSymbols, winningItems);
			
			int[][] symbolTypes = symbolsGenerator.generate(newResultSet, oddService.getCurrentOdds());

			resultSet = new ResultSet(machineSettings.HEIGHT_CONFIGURATION);
			resultSet.setActualAndVisualBySymbolTypes(symbolTypes);
			resultSet.flyingSackWinAmountBeforeMult = lastResultSet.flyingSackWinAmountBeforeMult;
		}

		// This first pass scores with no sack win; it only decides whether the step has line wins,
		// and so whether the cascade continues.
		ISpinResult spinResult = spinResultsCalculator.calculate(resultSet, bet, lines, machineData.Jackpot, 0, false);

		result = new CascadingSpinResult (spinResult);
		if (result.lineWinsList.Count == 0)
		{
			isCascading = false;
			// Final step: it is rescored with the carried sack amount, so the sack is paid once
			// per sequence, on the step with no line wins.
			spinResult = spinResultsCalculator.calculate(resultSet, bet, lines, machineData.Jackpot, resultSet.flyingSackWinAmountBeforeMult);
			result = new CascadingSpinResult(spinResult);
			
			player.addBalance (result.winAmount);
			accumulatedWin += result.winAmount;
			// winAmount now reports the whole sequence's total, while only this step's own win
			// went to the balance, since earlier steps paid theirs already.
			result.winAmount = (int)accumulatedWin;
			
			float payoutStake = bet * lines;
			// Compares the sequence total to the stake. For example, bet 10 on 20 lines is 200, so
			// 1600 gives a ratio of 8 and BIG_WIN, and 3200 gives 16 and MEGA_WIN; cascade steps
			// are forced to NONE.
			if (8f <= (result.winAmount / payoutStake))
			{
				result.bigWinType = BIG_WIN_TYPE.BIG_WIN;
				if (16f <= (result.winAmount / payoutStake))
				{
					result.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
				}
			}
			
			MelriRia.AnalyticsManager.sharedManager().reportEvent("SPIN", Reporter.makeSpinReport(player, result, lines, preMultiplierWin, oddService.getOddsId()));
			
			// Score and level-up are handled once per sequence, on its final step.
			player.addScore(bet * lines);
			if (LevelComponent.shouldLevelUp(player))
			{
				result.hasLevelUp = true;
				result.levelUpAmount = LevelComponent.getLevelUpBonus(player.getLevel());
			}
		}
		else // IS CASCADING
		{
			isCascading = true;
			result.hasCascade = true;
			result.bigWinType = BIG_WIN_TYPE.NONE;
			
			player.addBalance (result.winAmount);
			accumulatedWin += result.winAmount;
		}

		// Saved for the next collapse; on a final step the list is empty and isCascading is
		// already false, so it goes unused.
		winningItems = result.lineWinsList;
		if (result.hasScatter)
		{
			// Scatter awards from any step are added, including cascade steps.
			freeSpins += result.freeSpins;
		}
		
		if (result.shouldDisplayFlyingSack)
		{
			spinsFromLastSack = 0;
		}

		if(!hasFollowUpSpin())
		{
			result.isLastInSequence = true;	
		}
		else 
		{
			result.isLastInSequence = false;	
		}
		
		result.odds_id = oddService.getOddsId();
		
		lastResultSet = result.resultSet;
		
		return result;
	}
}

namespace MelriRia
{
/// <summary>
/// Fills one payout row per listed symbol, indexed by the symbol's enum value, for the machine's
/// table layout, along with a low and a high payout threshold.
/// </summary>
public class CascadingPayTable : IPayTable
{
	private int[][] TableData;
	private int LowPayoutThreshold;
	private int HighPayoutThreshold;
	
	public CascadingPayTable (MachineSettings machineSettings)
	{
		// Sized to OddsData.SYMBOLS_NUM; the Create method for the layout fills the rows.
		tableData = new int[OddsData.SYMBOLS_NUM][];
		switch(machineSettings.MACHINE_TABLE_TYPE)
		{
			case MachineTableType.TABLE_3X5:
				Create3x5PayTable ();
				break;
			case MachineTableType.TABLE_4X5:
				Create4x5PayTable ();
				break;
			case MachineTableType.TABLE_3X3:
				Create3x3PayTable ();
				break;
		}

		Debug.Log("PayTable Created: \n" + ToString());
	}

	public int[][] tableData
	{
		get { return TableData; }
		private set { TableData = value; }
	}

	public int lowPayoutThreshold
	{
		get { return LowPayoutThreshold; }
		private set { LowPayoutThreshold = value; }
	}

	public int highPayoutThreshold
	{
		get { return HighPayoutThreshold; }
		private set { HighPayoutThreshold = value; }
	}

	private void Create3x5PayTable ()
	{
		AddTableEntry(OddsData.SYMBOLS.NORMAL_1, new int[] {0, 3, 30, 200, 800});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_2, new int[] {0, 2, 20, 150, 600});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_3, new int[] {0, 2, 20, 100, 400});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_4, new int[] {0, 0, 10, 70, 200});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_5, new int[] {0, 0, 10, 50, 150});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_6, new int[] {0, 0, 7, 30, 100});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_7, new int[] {0, 0, 5, 20, 60});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_8, new int[] {0, 0, 3, 10, 40});
		AddTableEntry(OddsData.SYMBOLS.SCATTER, new int[] {0, 0, 5, 10, 15});
		AddTableEntry(OddsData.SYMBOLS.BONUS, new int[] {0, 0, 1, 2, 3});
		AddTableEntry(OddsData.SYMBOLS.WILD, new int[] {0, 10, 50, 200, 1000});
		AddTableEntry(OddsData.SYMBOLS.JACKPOT, new int[] {0, 0, 0, 1, 2});

		LowPayoutThreshold = 50;
		HighPayoutThreshold = 100;
	}

	/// <summary>
	/// Same symbols and thresholds (50 and 100) as the 3x5 table; only the normal symbol payouts
	/// differ.
	/// </summary>
	private void Create4x5PayTable ()
	{
		AddTableEntry(OddsData.SYMBOLS.NORMAL_1, new int[] {0, 3, 25, 200, 600});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_2, new int[] {0, 2, 20, 150, 400});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_3, new int[] {0, 2, 15, 100, 200});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_4, new int[] {0, 0, 10, 40, 150});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_5, new int[] {0, 0, 7, 25, 120});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_6, new int[] {0, 0, 5, 15, 80});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_7, new int[] {0, 0, 3, 10, 50});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_8, new int[] {0, 0, 3, 7, 30});
		AddTableEntry(OddsData.SYMBOLS.SCATTER, new int[] {0, 0, 5, 10, 15});
		AddTableEntry(OddsData.SYMBOLS.BONUS, new int[] {0, 0, 1, 2, 3});
		AddTableEntry(OddsData.SYMBOLS.WILD, new int[] {0, 10, 50, 200, 1000});
		AddTableEntry(OddsData.SYMBOLS.JACKPOT, new int[] {0, 0, 0, 1, 2});
				
		LowPayoutThreshold = 50;
		HighPayoutThreshold = 100;
	}
	
	/// <summary>
	/// Rows here hold three values instead of five, and the thresholds are lower at 5 and 20.
	/// </summary>
	private void Create3x3PayTable ()
	{
		AddTableEntry(OddsData.SYMBOLS.NORMAL_1, new int[] {0, 6, 60});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_2, new int[] {0, 5, 40});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_3, new int[] {0, 4, 30});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_4, new int[] {0, 3, 15});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_5, new int[] {0, 3, 8});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_6, new int[] {0, 2, 5});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_7, new int[] {0, 0, 2});
		AddTableEntry(OddsData.SYMBOLS.NORMAL_8, new int[] {0, 0, 1});
		AddTableEntry(OddsData.SYMBOLS.SCATTER, new int[] {0, 0, 5});
		AddTableEntry(OddsData.SYMBOLS.BONUS, new int[] {0, 0, 1});
		AddTableEntry(OddsData.SYMBOLS.WILD, new int[] {0, 0, 150});
		AddTableEntry(OddsData.SYMBOLS.JACKPOT, new int[] {0, 0, 0});
		
		LowPayoutThreshold = 5;
		HighPayoutThreshold = 20;
	}
	
	/// <summary>
	/// Prints one line per row: the symbol name followed by each value with a trailing comma, such
	/// as "NORMAL_1 0,3,30,200,800,"; the constructor logs this.
	/// </summary>
	public override string ToString()
	{
		string resEntry = string.Empty;
		
		for (int i = 0; i < tableData.Length; i++)
		{
			resEntry += (((OddsData.SYMBOLS)i).ToString() + " ");
			for (int j = 0; j < tableData[i].Length; j++)
			{
				resEntry += (tableData[i][j] + ",");
			}
			resEntry += "\n";
		}
		
		return resEntry;
	}
	
	/// <summary>
	/// Copies the payout into a new array, so later changes to the caller's array do not reach the
	/// table.
	/// </summary>
	private void AddTableEntry(OddsData.SYMBOLS symbol, int[] payout)
	{
		int arrayIndex = (int)symbol;
		tableData[arrayIndex] = new int[payout.Length];
		
		for (int i = 0; i < payout.Length; i++)
		{
			tableData[arrayIndex][i] = payout[i];
		}
	}
}
}
