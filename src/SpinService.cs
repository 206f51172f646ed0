using UnityEngine;
using System;
using System.Collections.Generic;
using MelriRia;

public class SpinService : ISpinService
{
	/// <summary>
	/// Odds are re-polled whenever the follow-spin counter reaches a multiple of this, e.g. spins
	/// 8, 16, 24.
	/// </summary>
	private static readonly int MAX_NO_OF_SPINS_BEFORE_POLL = 8;

	protected SymbolsGenerator symbolsGenerator;
	
	protected IOddsService oddService;

	protected SpinResultsCalcualtor spinResultsCalculator;

	protected FlyingSackGenerator sackGenerator;
	
	private IPlayer player;
	
	private int numberOfSpins;

	/// <summary>
	/// Counts spins since a flying sack was last shown. It is passed to the sack generator and
	/// reset to zero once a sack is displayed.
	/// </summary>
	private int numberOfSpinsForFlyingSack = 0;

	private int freeSpins;
	
	protected bool processingScatter;
	
	public bool stickWilds = false;
	
	protected ResultSet lastResult;

	protected MachineSettings machineSettings;

	protected IMachineData machineData;

	/// <summary>
	/// Multiplies bet times lines when adding score. With the default 1, a bet of 5 on 20 lines
	/// adds 100 score.
	/// </summary>
	private int _lineNumberScoreFactor = 1;

	public int lineNumberScoreFactor
	{
		get
		{
			return this._lineNumberScoreFactor;
		}
		set
		{
			this._lineNumberScoreFactor = value;
		}
	}

	/// <summary>
	/// Constructor for the spin service. 
	/// </summary>
	/// <param name='machineSettings'>
	/// Current settings to for the machine
	/// </param>
	/// <param name='machineData'>
	/// What we need to know from the machine about what they would like to do with us
	/// </param>
	public SpinService (MachineSettings machineSettings, IMachineData machineData)
	{
		this.machineSettings = machineSettings;

		this.machineData = machineData;

		// This default odds service is replaced whenever setOddsService is called later.
		this.oddService = new OddService(machineSettings.JACKPOT_CONFIGURATION.hasJackpot, machineSettings.MACHINE_TABLE_TYPE, machineSettings.MACHINE_TYPE, machineSettings.IsTallWilds(), machineSettings.ENABLE_STICKY_WILDS, machineSettings.HEIGHT_CONFIGURATION);

		this.symbolsGenerator = new SymbolsGenerator();

		this.spinResultsCalculator = new SpinResultsCalcualtor(new PayTable(machineSettings), machineSettings.LOWEST_BONUS_DENOMINATION, machineSettings.BONUS_CONFIGURATION, machineSettings.GetMachineTableDimensions(), machineSettings.MACHINE_TABLE_TYPE);

		this.sackGenerator = new FlyingSackGenerator();
	}

	/// <summary>
	/// Sets the odd service.  Currently set in SlotMachine awake method,
	/// because the type of the odds service is dependent on the machine type.
	/// Currently this overrides the default odds service from the constructor.
	/// </summary>
	/// <param name='oddsService'>
	/// Odds service.
	/// </param>
	public void setOddsService(IOddsService oddsService)
	{
		this.oddService = oddsService;
	}


	/// <summary>
	/// Sets the current player to whomever the player is on the current main game.
	/// Checks and sees if the odds server needs to be polled on the initial spin.
	/// </summary>
	/// <param name='player'>
	/// Current player
	/// </param>
	public void setPlayer(IPlayer player)
	{
		this.player = player;

		// Odds are polled once as soon as a player is set, so the first spin has odds before the
		// periodic poll kicks in.
		this.oddService.pollOdds(player, (int)this.machineSettings.NUMBER_OF_LINES);
	}


	/// <summary>
	/// Gets the last result set given to us by the server.
	/// </summary>
	/// <returns>
	/// Last result set
	/// </returns>
	public ResultSet getLastResultSet()
	{
		return this.lastResult;
	}

	/// <summary>
	/// Makes the randomized symbol display at a certain point in the spin.
	/// </summary>
	/// <returns>
	/// The result set.
	/// </returns>
	/// <param name='columns'>
	/// Columns.
	/// </param>
	/// <param name='rows'>
	/// Rows.
	/// </param>
	public virtual ResultSet getResultSet(int columns, int rows)
	{
		// Each list entry holds one column's odds. The generator indexes it by column, so it needs
		// at least as many entries as there are columns.
		List<OddsData> oddsList = this.oddService.getCurrentOdds();
		
		ResultSet resultSet = new ResultSet(this.machineSettings.HEIGHT_CONFIGURATION);

		resultSet.setActualAndVisibleSymbols(this.symbolsGenerator.generate(columns, rows, oddsList, this.machineSettings.HEIGHT_CONFIGURATION));  

		// remember randomized flying sack init
		resultSet.flyingSackWinAmountBeforeMult = this.sackGenerator.GenerateSackWin(this.oddService.getSackOdds(), this.numberOfSpinsForFlyingSack);

		// Sticky wilds apply only when the machine enables them and the current spin is free.
		// stickWilds is set by playSpin before this call.
		if (this.machineSettings.ENABLE_STICKY_WILDS)
		{
		if (this.stickWilds)
		{
			// Check Last Result
			if (this.lastResult != null)
			{
				// For Each Last Result Wild, Make Current the Same
				for (int col = 0; col < this.lastResult.actualSymbols.Length; col++)
				{
					for (int row = 0; row < this.lastResult.actualSymbols[col].Length; row++)
					{
						if (this.lastResult.actualSymbols[col][row] == (int)OddsData.SYMBOLS.WILD) 
						{
							// Only wild cells are copied over, by position. The previous grid's
							// shape has to fit inside the new one, or this indexing goes out of
							// range.
							resultSet.actualSymbols[col][row] = (int)OddsData.SYMBOLS.WILD;
							resultSet.actualSymbolsItemIds[col][row] = OddsData.SYMBOLS.WILD.ToString();
						}
					}
				}
					
			}
		}
		}

		// A clone is stored so the next sticky-wild pass reads this spin's grid, not a copy the
		// caller may change.
		this.lastResult = resultSet.Clone();

		return resultSet;
	}

	/// <summary>
	/// Current free spins in a spin round.
	/// </summary>
	/// <returns>
	/// The current free spins.
	/// </returns>
	public int getCurrentFreeSpins()
	{
		return this.freeSpins;
	}


	/// <summary>
	/// Spin and decrement free spins.
	/// </summary>
	/// <param name='bet'>
	/// Bet size.
	/// </param>
	/// <param name='lines'>
	/// Multiplier factor variable
	/// </param>
	public ISpinResult spin(int bet, int lines)
	{
		return this.playSpin(bet, lines, true);
	}


	/// <summary>
	/// Determines if there is a spin still in a round, but just for meters
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance has follow up spin; otherwise, <c>false</c>.
	/// </returns>
	public bool hasFollowUpSpin()
	{
		  // Only a positive count means a pending free spin. Zero or a negative count gives false.
		  if (0 < this.freeSpins)
		  {
			return true;
		  }
		  return false;
	}
	
	/// <summary>
	/// The real spin play function
	/// </summary>
	/// <returns>
	/// The play spin.
	/// </returns>
	/// <param name='bet'>
	/// Bet size
	/// </param>
	/// <param name='lines'>
	/// Multiplier factor
	/// </param>
	/// <param name='follow'>
	/// If is a follow, should this be a freespin?
	/// </param>
	private ISpinResult playSpin(int bet, int lines, bool follow)
	{
		//deduct all bets from balance
		int totalBet = bet * lines;
		//are we polling the odds service for new odds?
		if (follow)
		{
			// Both counters move only when follow is true. Non-follow spins do not trigger odds
			// polling or sack aging.
			this.numberOfSpins += 1;

			this.numberOfSpinsForFlyingSack += 1;
   
			if (this.numberOfSpins % MAX_NO_OF_SPINS_BEFORE_POLL == 0)
			{
				this.oddService.pollOdds(this.player, lines);
			}
		}
		// A free spin charges nothing and turns sticky wilds on. A paid spin takes bet times lines
		// from the balance and turns them off, so wilds stick only across free spins.
		if (0 < this.freeSpins)
		{
			totalBet = 0;
			this.freeSpins--;
			this.stickWilds = true;
		} else {
			// The balance is charged before the symbols are drawn and before the win is credited.
			// A 10 bet on 20 lines takes 200 now, and any win is added back after.
			this.player.addBalance(-1 * bet * lines);
			this.stickWilds = false;
		}
		

		MachineTableDimensions dimensions = this.machineSettings.GetMachineTableDimensions();
		// The sticky-wild state has to be set before this call, because getResultSet reads
		// stickWilds.
		ResultSet resultSet = this.getResultSet(dimensions.numOfColumns, dimensions.numOfRows);

		//compute result from result set as to interpret the spin 
		//(man this class has so many variables to pass in)
		SpinResult result = this.spinResultsCalculator.calculate(resultSet, bet, lines, machineData.Jackpot, resultSet.flyingSackWinAmountBeforeMult);
		
		//give the marquee the odd's id to notify the server of a spin result if the
		//sack was retrieved.
		result.odds_id = this.oddService.getOddsId();
		
		if (result.hasScatter)
		{
			// Free spins add up, so a scatter during free spins extends the round.
			this.freeSpins += result.freeSpins;
		}
		
		if (result.shouldDisplayFlyingSack)
		{
			// Resetting here makes the sack spin count start again only after a sack is actually
			// displayed.
			this.numberOfSpinsForFlyingSack = 0;
		}
		
		this.player.addBalance(result.winAmount);
		
		// Score uses the full bet even on free spins, while totalBet in the report is 0 for them.
		this.player.addScore(bet * lines * this.lineNumberScoreFactor);


			//if he levels up
			if (LevelComponent.shouldLevelUp(this.player))
			{
				//bootstrap his reward
				result.hasLevelUp = true;
				// Level-up state is checked after score is added, so this spin's score can trigger
				// it.
				result.levelUpAmount = LevelComponent.getLevelUpBonus(this.player.getLevel());
			}

		//analytics
		AnalyticsManager.sharedManager().reportEvent("SPIN", Reporter.makeSpinReport(this.player, result, lines, totalBet, result.odds_id));


		return result;
	}



	/// <summary>
	/// Determines if is follow up spin scatter the specified jackpotTable freeSpins isFreeSpin spinnerType resultSet.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is follow up spin scatter the specified jackpotTable freeSpins isFreeSpin spinnerType 
	/// resultSet; otherwise, <c>false</c>.
	/// </returns>
	public bool isFollowUpSpinScatter()
	{
		// Always returns true regardless of state.
		return true;
	}


	/// <summary>
	/// Handles sound.
	/// </summary>
	private void handleSound()
	{
	}
	
	/// <summary>
	/// Handles the jackpot.
	/// </summary>
	private void handleJackpot()
	{
	}

}

/// <summary>
/// Builds reel grids from weighted odds. It allows at most one scatter, one bonus and one jackpot
/// per column in the visible rows.
/// </summary>
public class SymbolsGenerator
{
	public SymbolsGenerator ()
	{

	}
	
	/// <summary>
	/// generate new symbol for whole result set from odd list
	/// (psuedo random).
	/// </summary>
	/// <returns>
	/// The symbol.
	/// </returns>
	/// <param name='column'>
	/// Column.
	/// </param>
	/// <param name='row'>
	/// Row.
	/// </param>
	/// <param name='oddsDataList'>
	/// The symbol odds for a column.
	/// </param>
	public string[][] generate(int columns, int rows, List<OddsData> oddsList, HeightConfiguration heightConfiguration)
	{
		// take the drop down height into account
		int dropHeight = heightConfiguration.getMaxSymbolHeight();
		// Extra hidden rows above the visible area, as tall as the tallest symbol, let tall
		// symbols hang off the top. With 3 rows and a max height of 2, each column has 5 cells.
		int totalRows = rows + dropHeight;
        string[][] generatedSymbols = new string[columns][];
		for (int columnIndex = 0; columnIndex < columns; columnIndex ++)
		{
			// extra symbols at top of reel for tall heights
			generatedSymbols[columnIndex] = new string[totalRows];
			// initialize to null
			for (int i = 0; i < totalRows; i++)
			{
				generatedSymbols[columnIndex][i] = null;
			}
		}
		
		for (int columnIndex = 0; columnIndex < columns; columnIndex ++)
		{			
			// Declared outside the row loop, so a hidden-row draw keeps whatever value the
			// previous draw left.
			bool chanceMiss = false;
			
			int bonusCount = 0;
			
			int scatterCount = 0;
			
			int jackpotCount = 0;
			
			OddsData oddsData = oddsList[columnIndex];
			// fill in rows for column from bottom
			for (int rowIndex = 0; rowIndex < totalRows; rowIndex ++)
			{
				// for tall symbols, we might have one filled in from before
				// only fill if nothing in the slot yet
				if (generatedSymbols[columnIndex][rowIndex] == null)
				{
					SymbolOddsData symbolOddsData = null;
					SymbolDimensions dimension = null;
					do 
					{
						//if this scatter and we've already had one, get out of here
						symbolOddsData = this.getSymbolByOddsData(oddsData);
						// lookup width and height
						dimension = heightConfiguration.getSymbolDimensionByItemId(symbolOddsData.itemIdentifier);

						OddsData.SYMBOLS symbolType = symbolOddsData.symbolType;
						// make no bonus and scatter wins for buffer zone
						if (dropHeight <= rowIndex) // now on main visible area
						{
							if (symbolType == OddsData.SYMBOLS.SCATTER)
							{
								if (scatterCount < 1)
								{
									scatterCount++;
									chanceMiss = false;
								} else 
								{
									//recalculate
									chanceMiss = true;
								}
							}
							else 
							if (symbolType == OddsData.SYMBOLS.BONUS)
							{
								if (bonusCount < 1)
								{
									bonusCount++;
									chanceMiss = false;
								} else 
								{
									//recalculate
									chanceMiss = true;
								}
							}	
							else
							if (symbolType == OddsData.SYMBOLS.JACKPOT)
							{
								if (jackpotCount < 1)
								{
									jackpotCount++;
									chanceMiss = false;
								} else 
								{
									//recalculate
									chanceMiss = true;
								}
							}	
							else
							{
								chanceMiss = false;
							}
						}
						// keep things legible
						generatedSymbols[columnIndex][rowIndex] = symbolOddsData.itemIdentifier; 

					} while (chanceMiss);
					
					// rendering, mark adjacent generated symbol so that they dont enter bottom rows of columns
					// don't populate ones past height of column
					if (!heightConfiguration.useTallWilds && dimension != null)
					{
						// A symbol wider or taller than one cell claims the cells to its right and
						// above it. Later draws skip those cells because they are no longer null.
						for (int i = 0; i < dimension.height; i++)
						{
							for (int j = 0; j < dimension.width; j++)
							{
								int adjacentColumnIndex = j + columnIndex; 
								int adjacentRowIndex = rowIndex + i;
					
								// Cells outside the grid are dropped, so a wide symbol on the last
								// column is cut off.
								if (adjacentColumnIndex < columns && adjacentRowIndex < totalRows)
								{
									// don't overwrite
									if (generatedSymbols[adjacentColumnIndex][adjacentRowIndex] == null)
									{
										generatedSymbols[adjacentColumnIndex][adjacentRowIndex] = symbolOddsData.itemIdentifier;
									}
								}
							}
						}	
					}
				}
				
			}
		}

		// expand wilds
		// start at second row from the bottom, and the columns we're interested in
		// trim off the hidden rows
		string [][] adjustedSymbols = new string[columns][];
		for (int col = 0; col < columns; col++)
		{
			adjustedSymbols[col] = new string[rows];
			for (int row = 0; row < rows; row++)
			{
				// Visible row r comes from generated row r plus dropHeight, which drops the hidden
				// rows. With dropHeight 2, visible row 0 is generated row 2.
				adjustedSymbols[col][row] = generatedSymbols[col][row+dropHeight];
			}
		}
		// do this if the machine uses tall wilds
		if (heightConfiguration.useTallWilds)
		{
			adjustedSymbols = this.expandSymbols(adjustedSymbols, heightConfiguration);
		}
		
		return adjustedSymbols;

	}

	/// <summary>
	/// Work backwards through the symbols, picking them back
	/// out of the array and expanding them both upwards (using those already in the set) and
	/// downwards as needed.  Geez, what a pain in the ass.
	/// </summary>
	/// <returns>
	/// The symbols.
	/// </returns>
	/// <param name='generatedSymbols'>
	/// Generated symbols.
	/// </param>
	public string[][] expandSymbols(string[][] generatedSymbols, HeightConfiguration heightConfiguration)
	{
		int columns = generatedSymbols.Length;
		// This assumes every column has the same length as column 0 and at least one column
		// exists.
		int rows = generatedSymbols[0].Length;
		// start at second row from the bottom
		for (int col = 0; col < columns; col++)
		{
			// Expansion starts one row below the end so row+1 is always a valid index.
			int row = rows - 2;
			// SLOT-443 US_hs_399, when the last symbol is the same as the one before it, skip
			// to the next non-matching symbol to expand
			// otherwise, the next symbol will be expanded. This can cause
			// a reel to spill into the one below it. If it was the same, it would have expanded already
			// in the future, so we need to skip that one.
			while (0 <= row && generatedSymbols[col][row] == generatedSymbols[col][row+1])
			{
				row--;
			}
			while (0 <= row) 
			{
				string symbol = generatedSymbols[col][row];
				// make sure this symbol expands, if height greater than one
				for (int i = heightConfiguration.getSymbolDimensionByItemId(symbol).height; 0 < i && 0 <= row; row--, i--)
				{
					generatedSymbols[col][row] = symbol;
				}
			}
		}
		return generatedSymbols;
	}

	/// <summary>
	/// DEPRECIATED:		
	/// 
	/// Change the placeholder (-1) symbols in an existing result to
	/// a different type of symbol with an independently
	/// generated probability, so that now scatters, and wilds and bonuses
	/// can come up randomly from the server's pool, without any expense
	/// to server CPU
	/// </summary>
	/// <param name='existingResult'>
	/// Existing result.
	/// </param>
	public int[][] generate(int[][] existingResult, List<OddsData> oddsList)
	{
		for (int colIndex = 0; colIndex < existingResult.Length; colIndex ++)
		{
			// don't have a bonus yet so expand
			int bonusCount = 0;
			
			int scatterCount = 0;
			
			int jackpotCount = 0;
			
			
			OddsData oddsData = oddsList[colIndex];
			
			
			for (int rowIndex = 0; rowIndex < existingResult[colIndex].Length; rowIndex ++)
			{
				// tally of counts to keep them legible to the players
				OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)existingResult[colIndex][rowIndex];
				if (symbol == OddsData.SYMBOLS.SCATTER)
				{
					scatterCount++;
				}
				else 
				if (symbol == OddsData.SYMBOLS.BONUS)
				{
					bonusCount++;
				}
				else
				if (symbol == OddsData.SYMBOLS.JACKPOT)
				{
					jackpotCount++;
				}
			}
			for (int rowIndex = 0; rowIndex < existingResult[colIndex].Length; rowIndex ++)
			{
				int symbol = existingResult[colIndex][rowIndex];
				// Only cells holding -1 are replaced. Existing scatter, bonus and jackpot cells
				// already count toward the one-per-column limit.
				if (symbol != -1)
				{
					continue;
				}
				
				//symbol is a placeholder, generate a new one
				bool chanceMiss = false;
				do 
				{
					//if this scatter and we've already had one, get out of here
					SymbolOddsData symbolOddsData = this.getSymbolByOddsData(oddsData);
					if (symbolOddsData.symbolType == OddsData.SYMBOLS.SCATTER)
					{
						if (scatterCount < 1)
						{
							scatterCount++;
							chanceMiss = false;
						} else 
						{
							//recalculate
							chanceMiss = true;
						}
					}
					else 
					if (symbolOddsData.symbolType == OddsData.SYMBOLS.BONUS)
					{
						if (bonusCount < 1)
						{
							bonusCount++;
							chanceMiss = false;
						} else 
						{
							//recalculate
							chanceMiss = true;
						}
					}	
					else
					if (symbolOddsData.symbolType == OddsData.SYMBOLS.JACKPOT)
					{
						if (jackpotCount < 1)
						{
							jackpotCount++;
							chanceMiss = false;
						} else 
						{
							//recalculate
							chanceMiss = true;
						}
					}	
					else
					{
						chanceMiss = false;
					}
					existingResult[colIndex][rowIndex] = (int)symbolOddsData.symbolType;
					
				} while (chanceMiss);
			}
		}
		
		return existingResult;
	}
	
	/// <summary>
	/// Gets the symbol by odds data.  For each column specified in the symbol odds, which throws in
	/// the probability from the server along with an item identifier to determine the graphics, and sums up the
	/// probabilities.  The Random.Range function on the sum of all the plausible odds for all symbols (total sum) to find
	/// the symbole, then figures out an aggregate value of the symbols when added up (sumB), and determines what symbol is picked
	/// 
	/// </summary>
	/// <returns>
	/// The symbol by odds data.
	/// </returns>
	/// <param name='oddsData'>
	/// Odds data.
	/// </param>
	public SymbolOddsData getSymbolByOddsData(OddsData oddsData)
	{
		// The sum of the probabilities is the range of the draw. If it is zero, Random.Range(0,0)
		// returns 0, no entry matches, and the method falls back to entry 0.
		int sum = 0;
		
		for (int i = 0; i < oddsData.odds.Count; i ++)
		{
			int probability = oddsData.odds[i].probability;
			
			sum = sum + probability;

		}
		
		// The integer Random.Range excludes its max, so randomN is in 0 to sum-1. Weights 1, 3, 6
		// choose entry 0 for 0, entry 1 for 1 to 3, and entry 2 for 4 to 9.
		int randomN = UnityEngine.Random.Range(0, sum);
		
		int sumB = 0;
		
		for (int k = 0; k < oddsData.odds.Count; k ++)
		{
			int probability = oddsData.odds[k].probability;
			
			sumB = sumB + probability;
			
			if (randomN < sumB)
			{
				return oddsData.odds[k];
			}
		}

		return oddsData.odds[0];
	}

	private void handleSound()
	{
	}

	private void handleJackpot()
	{
	}
}
