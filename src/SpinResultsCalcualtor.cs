/*
 * Turns a ResultSet's actual symbol grid into a SpinResult. calculate first scans the whole grid
 * for scatter, bonus and jackpot symbols and pays them by count. It then walks each active payline
 * from the first reel, extending the run through matching symbols and wilds, and pays it from the
 * pay table. Finally it adds the flying sack amount and classifies the total against the total
 * stake. In both the special and the line phases the pay table is indexed by symbol type and by
 * match count minus one.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class SpinResultsCalcualtor
{
    /// <summary>
    /// tableData[symbol][count - 1] gives a multiplier for special symbols and a per-line multiple
    /// of the bet for line symbols.
    /// </summary>
    IPayTable payTable;
    BonusScoreGenerator bonusScoreGenerator;
    /// <summary>
    /// Created only when bonusConfig.fixedOptionBonus is set, and calculate uses it only in that
    /// case.
    /// </summary>
    MelriRia.FixedOptionBonusScoreGenerator fixedOptionBonusScoreGenerator;

    //defines what sort of lines a machine uses.
    LineDefinitions lineDefinitions;

    //differentiates between special wins and line wins.
    List<OddsData.SYMBOLS> specialWinSymbols;

    /// <summary>
    /// reelLengths bounds the rows scanned in each column; numOfColumns bounds line length and caps
    /// special counts.
    /// </summary>
    MelriRia.MachineTableDimensions machineDimensions;

    MelriRia.BonusConfiguration bonusConfig;

    public SpinResultsCalcualtor(IPayTable paytable, int lowestBonusDenomination, MelriRia.BonusConfiguration bonusConfig, MelriRia.MachineTableDimensions machineDimensions, MelriRia.MachineTableType machineTableType)
    {
        this.payTable = paytable;
        this.bonusConfig = bonusConfig;
        this.lineDefinitions = new LineDefinitions(machineTableType);
        this.specialWinSymbols = new List<OddsData.SYMBOLS>();
        this.specialWinSymbols.Add(OddsData.SYMBOLS.SCATTER);
        this.specialWinSymbols.Add(OddsData.SYMBOLS.BONUS);
        this.specialWinSymbols.Add(OddsData.SYMBOLS.JACKPOT);
        this.bonusScoreGenerator = new BonusScoreGenerator(lowestBonusDenomination);
        if (bonusConfig.fixedOptionBonus) 
        {
            this.fixedOptionBonusScoreGenerator = new MelriRia.FixedOptionBonusScoreGenerator(bonusConfig.fixedOptionBonusType);
        }
        this.machineDimensions = machineDimensions;
    }

    public SpinResult calculate(ResultSet resultSet, int bet, int numberOfLines, long jackpot, int sackWinAmountBeforeMult)
    {
        // Special wins are included by default.
        return calculate(resultSet, bet, numberOfLines, jackpot, sackWinAmountBeforeMult, true);
    }

    public SpinResult calculate(ResultSet resultSet, int bet, int numberOfLines, long jackpot, int sackWinAmountBeforeMult, bool useSpecialWins)
    {
        SpinResult result = new SpinResult(resultSet);
        result.bet = bet;

        if (useSpecialWins) {
            foreach(OddsData.SYMBOLS symbol in this.specialWinSymbols)
            {
                int numberOfSymbols = 0;
                List<Vector2> positions = new List<Vector2>();

                // Counts every matching cell in each column's rows, not along lines; positions
                // hold the column in x and the row in y.
                for (int col = 0; col < resultSet.actualSymbols.Length; col++)
                {
                    for (int row = 0; row < machineDimensions.reelLengths[col]; row++)
                    {
                        if (resultSet.actualSymbols[col][row] == (int)symbol)
                        {
                            switch (symbol)
                            {
                                case OddsData.SYMBOLS.SCATTER:
                                case OddsData.SYMBOLS.BONUS:
                                case OddsData.SYMBOLS.JACKPOT:
                                    numberOfSymbols++;
                                    positions.Add(new Vector2(col, row));
                                    break;
                            }
                        }
                    }
                }

                // Counts above the column count are clamped, so seven scatters on five columns pay
                // as five.
                if(machineDimensions.numOfColumns < numberOfSymbols)
                {
                    numberOfSymbols = machineDimensions.numOfColumns;
                }

                if (numberOfSymbols > 0) //We have a possible win.
                {
                    int payTableColumn = numberOfSymbols - 1;
                    // For example, three bonus symbols read tableData[BONUS][2]; a zero there
                    // means no special win.
                    int winMultiplier = payTable.tableData[(int)symbol][payTableColumn]; 
                    if(winMultiplier > 0)
                    {    //We really have a win.

                        LineWinData winData = new LineWinData(0, positions, winMultiplier, symbol);
                        result.addSpecialWin(winData);
                        
                        result.hasSpecailSymbols = true;


                        switch (symbol)
                        {
                            case OddsData.SYMBOLS.SCATTER:
                                {
                                    result.hasScatter = true;
                                    // For scatters the pay table value is the free spin count;
                                    // nothing is added to winAmount.
                                    result.freeSpins = winMultiplier;
                                    break;
                                }
                            case OddsData.SYMBOLS.BONUS:
                                {
                                    BonusResult bonusResult = new BonusResult();

                                    if (!bonusConfig.fixedOptionBonus)
                                    {
                                        bonusResult.bonusScore = this.bonusScoreGenerator.GenerateBonusScore();
                                    }
                                    else
                                    {
                                        bonusResult.bonusScore = this.fixedOptionBonusScoreGenerator.GenerateBonusScore();
                                    }
                                    // Score 4, multiplier 2 and bet 10 give a bonus win of 80,
                                    // which is added to the total.
                                    bonusResult.bonusWin = bonusResult.bonusScore * winMultiplier * bet;
                                    bonusResult.bonusMultiplier = winMultiplier;

                                    result.hasBonus =  true;
                                    result.bonusResult = bonusResult;
                                    result.winAmount = result.winAmount + bonusResult.bonusWin;
                                    break;
                                }
                            case OddsData.SYMBOLS.JACKPOT:
                                {
                                    result.hasJackpot = true;
                                    // The product is computed as a long before halving and
                                    // casting: a jackpot of 1000 with multiplier 3 pays 1500.
                                    int jackpotWin = (int)(jackpot * winMultiplier / 2);
                                    result.jackpotWin = jackpotWin;
                                    result.winAmount = result.winAmount + jackpotWin;
                                    break;
                                }
                        } //-End Switch
                    }
                } //End if 0 < numberOfSymbols
            } //-End foreach
        } //-End if useSpecialWins


        for (int line = 0; line < numberOfLines; line++) 
        {
            // Only the first numberOfLines definitions are evaluated, and each holds one position
            // per column.
            Vector2[] positions = lineDefinitions.lines[line];
            // The first reel's symbol starts the run.
            int currValue = resultSet.actualSymbols[(int)positions[0].x][(int)positions[0].y];
            
            bool isWild = currValue == (int)OddsData.SYMBOLS.WILD;
            // Counts matches after the first reel, so it equals run length minus one and indexes
            // the pay table directly.
            int symbolCount = 0;
            
            for (int col = 1; col < machineDimensions.numOfColumns; col++) 
            {
                int nextValue = resultSet.actualSymbols[(int)positions[col].x][(int)positions[col].y];
                
                bool isSameSymbol = nextValue == currValue;
                bool isNextWild = nextValue == (int)OddsData.SYMBOLS.WILD;
                // A special symbol ends the run even when it follows a wild or a matching symbol.
                bool isBonus = specialWinSymbols.Contains((OddsData.SYMBOLS)nextValue);
                
                // Trace of A, WILD, A, B: the wild and the second A each add one and B breaks, so
                // the count is 2 and three positions pay. A leading wild takes on the first
                // non-wild symbol it meets, so WILD, WILD, C pays as a run of three C, and an
                // all-wild line pays as WILD.
                if(isNextWild || isSameSymbol || isWild)
                {
                    if(!isBonus)
                    {
                        symbolCount++;
                        if(isWild && !isNextWild)
                        {
                            currValue = nextValue;
                            isWild = false;
                        }
                        continue;
                    }
                }
                break;
            }
            
            // Runs ending on a special symbol, such as a line starting with a scatter, pay nothing
            // here; those symbols are paid only by the grid scan above.
            if(!specialWinSymbols.Contains((OddsData.SYMBOLS)currValue))
            {
                // bet is per line, so the win is the table entry times bet; a zero entry at any
                // count records no win.
                int lineWinAmount = payTable.tableData[currValue][symbolCount] * bet;
                
                if ((lineWinAmount != 0))
                {
                    
                    List<Vector2> winningPositionsList = new List<Vector2>();
                    // The inclusive bound gives symbolCount + 1 positions, starting from the first
                    // reel.
                    for (int j = 0; j <= symbolCount; j++)
                    {
                        winningPositionsList.Add(positions[j]);
                    }
                    
                    LineWinData winData = new LineWinData(line, winningPositionsList, lineWinAmount, (OddsData.SYMBOLS)currValue);
                    result.addLineWin(winData);
                    result.winAmount += lineWinAmount;
                    result.lineWinAmount += lineWinAmount;
                }
            }
        }


        //Determine if flying sack should be displayed.
        if (sackWinAmountBeforeMult > 0) {

            // Scaled by line count and bet: 5 on 20 lines at bet 10 gives 1000.
            result.flyingSackWinAmount = sackWinAmountBeforeMult * numberOfLines * bet;

            result.shouldDisplayFlyingSack = true;
        }
        else {
            result.flyingSackWinAmount = 0;
            result.shouldDisplayFlyingSack = false;
        }

        result.winAmount += result.flyingSackWinAmount;


        //Determine Win Type.
        float winMultFloat = (float)result.winAmount / (float)(bet * numberOfLines);
        // Compares the total win with the total stake: at bet 10 on 20 lines, a win of 1600 gives
        // 8 and BIG_WIN, and 3200 gives 16 and MEGA_WIN; below 8, bigWinType keeps the value
        // SpinResult gave it.
        if (8 <= winMultFloat) {
            result.bigWinType = BIG_WIN_TYPE.BIG_WIN;
            if (16 <= winMultFloat) {
                result.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
            }
        }
        
        // Copied from the pay table so the result carries them.
        result.lowPayoutThreshold = payTable.lowPayoutThreshold;
        result.highPayoutThreshold = payTable.highPayoutThreshold;

        return result;
    }
}
