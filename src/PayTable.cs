/*
 * Builds a fixed payout table for one machine layout. The constructor allocates one row slot per
 * symbol, picks a setup method from the settings' table type, and logs the filled table. Each
 * setup method except the 1x3 one chooses between two sets of values depending on whether the wild
 * area is taller than one cell. Every setup method copies each symbol's values into its row
 * through SetSymbolData and sets the low and high payout thresholds. Rows a setup method never
 * fills stay null, which ToString tolerates, and the private setters keep the table and thresholds
 * unchanged once the constructor returns.
 */
using System;
using MelriRia;
using UnityEngine;

public class PayTable: IPayTable
{
    public PayTable (MachineSettings machineSettings)
	{
		// One row per symbol index; the setup methods fill the rows later, so any symbol a layout
		// skips keeps a null row.
		tableData = new int[OddsData.SYMBOLS_NUM][];
		MachineTableType type = machineSettings.MACHINE_TABLE_TYPE;
		
		// A table type with no case here leaves every row null and both thresholds at 0, and the
		// log below then lists only symbol names.
		switch (type)
		{
			case MachineTableType.TABLE_3X5:
				SetupPayTable_3x5 (machineSettings);
				break;

			case MachineTableType.TABLE_4X5:
				SetupPayTable_4x5 (machineSettings);
				break;

			case MachineTableType.TABLE_4X4X4X3X2:
				SetupPayTable_4x4x4x3x2 (machineSettings);
				break;

			case MachineTableType.TABLE_3X3:
				SetupPayTable_3x3 (machineSettings);
				break;

			case MachineTableType.TABLE_1X3:
				SetupPayTable_1x3 (machineSettings);
				break;
		}

		// Logged after the setup method has run, so the output shows the values and null rows
		// actually in effect.
		Debug.Log ("PayTable Created: \n" + ToString ());
	}
	
	/// <summary>
	/// Indexed first by (int)OddsData.SYMBOLS, then by position within the row; every row filled
	/// here starts with 0.
	/// </summary>
	public int[][] tableData { get; private set;}
	
	/// <summary>
	/// Set together with the rows by the chosen setup method, ranging from 5 and 15 for 1x3 up to
	/// 50 and 100.
	/// </summary>
	public int lowPayoutThreshold { get; private set;}
	public int highPayoutThreshold { get; private set;}
	
	/// <summary>
	/// Fills only NORMAL_1 to NORMAL_5 and WILD with three values each, so SCATTER, BONUS, JACKPOT
	/// and the other rows stay null, and it ignores the wild height.
	/// </summary>
	private void SetupPayTable_1x3 (MachineSettings machinePaySettings)
	{
		SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0, 200, 1000});
		SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0, 15,  25});
		SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0, 7,   15});
		SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0, 2,   4});
		SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0, 1,   2});
		SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0, 30,  300});
		
		lowPayoutThreshold = 5;
		highPayoutThreshold = 15;
	}

	/// <summary>
	/// Five values per row; the tall-wild branch pays less for most symbols, e.g. NORMAL_1 tops out
	/// at 800 instead of 1200 and WILD at 300 instead of 1500, while SCATTER, BONUS, JACKPOT and
	/// both thresholds match in both branches.
	/// </summary>
	private void SetupPayTable_3x5 (MachineSettings machineSettings)
	{
		if (HasWildMiddleSymbols (machineSettings))
		{
			SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0,   5,   30,  80,   800});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0,   3,   20,  60,   400});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0,   2,   15,  50,   200});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0,   0,   15,  40,   150});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0,   0,   15,  30,   100});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_6, new[]{0,   0,   10,  20,   80});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_7, new[]{0,   0,   10,  15,   60});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_8, new[]{0,   0,   5,   10,   50});
			SetSymbolData (OddsData.SYMBOLS.SCATTER,  new[]{0,   0,   5,   10 ,  15});
			SetSymbolData (OddsData.SYMBOLS.BONUS,    new[]{0,   0,   1,   2,    3});
			SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0,   0,   40,  80,   300});
			SetSymbolData (OddsData.SYMBOLS.JACKPOT,  new[]{0,   0,   0,   1,    2});

			lowPayoutThreshold = 50;
			highPayoutThreshold = 100;
		}
		else
		{
			SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0,  7,   50,   200,    1200});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0,  5,   30,   150,    600});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0,  5,   30,   100,    400});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0,  0,   20,   80,     200});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0,  0,   20,   60,     150});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_6, new[]{0,  0,   15,   50,     120});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_7, new[]{0,  0,   10,   30,     70});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_8, new[]{0,  0,   5,    20,     50});
			SetSymbolData (OddsData.SYMBOLS.SCATTER,  new[]{0,  0,   5,    10,     15});
			SetSymbolData (OddsData.SYMBOLS.BONUS,    new[]{0,  0,   1,    2,      3});
			SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0,  15,  150,  300,    1500});
			SetSymbolData (OddsData.SYMBOLS.JACKPOT,  new[]{0,  0,   0,    1,      2});
			
			lowPayoutThreshold = 50;
			highPayoutThreshold = 100;
		}
	}

	/// <summary>
	/// The two branches differ only in the fourth value for NORMAL_5 to NORMAL_8 (40, 25, 15, 7
	/// with a tall wild versus 50, 30, 20, 10); every other value and both thresholds are equal.
	/// </summary>
	private void SetupPayTable_4x5 (MachineSettings machineSettings)
	{
		if (HasWildMiddleSymbols (machineSettings))
		{
			SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0,   3,   30,  200,  800});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0,   2,   20,  150,  600});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0,   2,   20,  100,  400});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0,   0,   10,  70,   200});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0,   0,   10,  40,   150});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_6, new[]{0,   0,   7,   25,   100});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_7, new[]{0,   0,   5,   15,   60});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_8, new[]{0,   0,   3,   7,    40});
			SetSymbolData (OddsData.SYMBOLS.SCATTER,  new[]{0,   0,   5,   10,   15});
			SetSymbolData (OddsData.SYMBOLS.BONUS,    new[]{0,   0,   1,   2,    3});
			SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0,   10,  50,  200,  1000});
			SetSymbolData (OddsData.SYMBOLS.JACKPOT,  new[]{0,   0,   0,   1,    2});

			lowPayoutThreshold = 50;
			highPayoutThreshold = 100;
		}
		else
		{
			SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0,  3,   30,  200,  800});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0,  2,   20,  150,  600});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0,  2,   20,  100,  400});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0,  0,   10,  70,   200});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0,  0,   10,  50,   150});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_6, new[]{0,  0,   7,   30,   100});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_7, new[]{0,  0,   5,   20,   60});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_8, new[]{0,  0,   3,   10,   40});
			SetSymbolData (OddsData.SYMBOLS.SCATTER,  new[]{0,  0,   5,   10,   15});
			SetSymbolData (OddsData.SYMBOLS.BONUS,    new[]{0,  0,   1,   2,    3});
			SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0,  10,  50,  200,  1000});
			SetSymbolData (OddsData.SYMBOLS.JACKPOT,  new[]{0,  0,   0,   1,    2});
			
			lowPayoutThreshold = 50;
			highPayoutThreshold = 100;
		}
	}
	
	/// <summary>
	/// Without a tall wild this layout repeats the non-wild 4x5 values and thresholds in its own
	/// literals, so editing one table leaves the other unchanged; the tall-wild branch has lower
	/// payouts and is the only one with thresholds 40 and 80.
	/// </summary>
	private void SetupPayTable_4x4x4x3x2 (MachineSettings machineSettings)
	{
		if (HasWildMiddleSymbols (machineSettings))
		{
			SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0,   3,   30,  70,   400});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0,   2,   20,  50,   300});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0,   2,   15,  40,   200});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0,   0,   10,  30,   200});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0,   0,   8,   20,   100});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_6, new[]{0,   0,   6,   15,   50});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_7, new[]{0,   0,   5,   10,   40});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_8, new[]{0,   0,   3,   6,    30});
			SetSymbolData (OddsData.SYMBOLS.SCATTER,  new[]{0,   0,   5,   10,   15});
			SetSymbolData (OddsData.SYMBOLS.BONUS,    new[]{0,   0,   1,   2,    3});
			SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0,   10,  40,  80,   500});
			SetSymbolData (OddsData.SYMBOLS.JACKPOT,  new[]{0,   0,   0,   1,    2});

			lowPayoutThreshold = 40;
			highPayoutThreshold = 80;
		}
		else
		{
			SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0,  3,   30,  200,  800});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0,  2,   20,  150,  600});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0,  2,   20,  100,  400});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0,  0,   10,  70,   200});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0,  0,   10,  50,   150});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_6, new[]{0,  0,   7,   30,   100});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_7, new[]{0,  0,   5,   20,   60});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_8, new[]{0,  0,   3,   10,   40});
			SetSymbolData (OddsData.SYMBOLS.SCATTER,  new[]{0,  0,   5,   10,   15});
			SetSymbolData (OddsData.SYMBOLS.BONUS,    new[]{0,  0,   1,   2,    3});
			SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0,  10,  50,  200,  1000});
			SetSymbolData (OddsData.SYMBOLS.JACKPOT,  new[]{0,  0,   0,   1,    2});
			
			lowPayoutThreshold = 50;
			highPayoutThreshold = 100;
		}
	}
	
	/// <summary>
	/// Three values per row, with JACKPOT all zeros in both branches; the tall-wild branch lowers
	/// payouts for NORMAL_1 to NORMAL_3 and WILD and uses thresholds 5 and 30 instead of 10 and 40.
	/// </summary>
	private void SetupPayTable_3x3 (MachineSettings machineSettings)
	{
		if (HasWildMiddleSymbols (machineSettings))
		{
			SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0,  8,   100});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0,  6,   80});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0,  5,   40});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0,  3,   20});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0,  3,   10});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_6, new[]{0,  2,   5});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_7, new[]{0,  0,   4});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_8, new[]{0,  0,   2});
			SetSymbolData (OddsData.SYMBOLS.SCATTER,  new[]{0,  0,   5});
			SetSymbolData (OddsData.SYMBOLS.BONUS,    new[]{0,  0,   1});
			SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0,  0,   100});
			SetSymbolData (OddsData.SYMBOLS.JACKPOT,  new[]{0,  0,   0});

			lowPayoutThreshold = 5;
			highPayoutThreshold = 30;
		}
		else
		{
			SetSymbolData (OddsData.SYMBOLS.NORMAL_1, new[]{0,  10,  150});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_2, new[]{0,  8,   100});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_3, new[]{0,  5,   50});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_4, new[]{0,  3,   20});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_5, new[]{0,  3,   10});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_6, new[]{0,  2,   5});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_7, new[]{0,  0,   4});
			SetSymbolData (OddsData.SYMBOLS.NORMAL_8, new[]{0,  0,   2});
			SetSymbolData (OddsData.SYMBOLS.SCATTER,  new[]{0,  0,   5});
			SetSymbolData (OddsData.SYMBOLS.BONUS,    new[]{0,  0,   1});
			SetSymbolData (OddsData.SYMBOLS.WILD,     new[]{0,  0,   200});
			SetSymbolData (OddsData.SYMBOLS.JACKPOT,  new[]{0,  0,   0});

			lowPayoutThreshold = 10;
			highPayoutThreshold = 40;
		}
	}

	/// <summary>
	/// Prints one line per symbol index: the enum name, then each value followed by a comma, e.g.
	/// the 1x3 WILD row gives "WILD 0,30,300,"; a null row prints only the name.
	/// </summary>
	public override string ToString ()
	{
		string s = String.Empty;
		for (int i = 0; i < tableData.Length; ++i)
		{
			s += (OddsData.SYMBOLS)i + " ";
			if (tableData[i] != null)
			{
				for (int j = 0; j < tableData[i].Length; ++j)
				{
					s += tableData[i][j] + ",";
				}
			}
			s += "\n";
		}

		return s;
	}
	
	/// <summary>
	/// A wild area height of 2 or more selects the tall-wild branch; a height of 1 or less selects
	/// the other one.
	/// </summary>
	private bool HasWildMiddleSymbols (MachineSettings machineSettings)
	{
		return 1 < machineSettings.HEIGHT_CONFIGURATION.wildDimensions.height;
	}

	/// <summary>
	/// Copies the values into a fresh array so the row never shares storage with the caller's
	/// array; calling it again for the same symbol replaces that row, and a symbol value outside 0
	/// to SYMBOLS_NUM-1 throws IndexOutOfRangeException.
	/// </summary>
	private void SetSymbolData (OddsData.SYMBOLS symbolType, int[] data)
	{
		int symbolTypeIndex = (int)symbolType;
		tableData[symbolTypeIndex] = new int[data.Length];
		
		for (int i = 0; i < data.Length; ++i)
		{
			tableData[symbolTypeIndex][i] = data[i];
		}
	}
}
