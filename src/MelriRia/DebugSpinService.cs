/*
 * A spin service that can override symbol odds for testing, and that carries sticky wilds from one
 * spin to the next. Four flags, set through IDebugSpinService, set the scatter, bonus and wild
 * odds to 200 and the jackpot odd to 20000 in OddsData built from the current odds. After the grid
 * is generated, wilds from the previous result are copied in when sticky wilds apply. Each result
 * is then cloned into lastResult for the next call.
 */
using System.Linq;
using MelriRia;

namespace MelriRia
{
    public class DebugSpinService : SpinService, IDebugSpinService
    {
        /// <summary>
        /// Read on every getResultSet; all start false.
        /// </summary>
        private bool isScatterEnabled;
        private bool isBonusEnabled;
        private bool isWildEnabled;
        private bool isJackPotEnabled;

        public void setScatterDebug(bool isEnabled)
        {
            this.isScatterEnabled = isEnabled;
        }

        public void setBonusDebug(bool isEnabled)
        {
            this.isBonusEnabled = isEnabled;
        }

        public void setWildDebug(bool isEnabled)
        {
            this.isWildEnabled = isEnabled;
        }

        public void setJackpotDebug(bool isEnabled)
        {
            this.isJackPotEnabled = isEnabled;
        }

        public DebugSpinService(MachineSettings machineSettings, MachineData machineData)
            : base(machineSettings, machineData)
        { }

        public override MelriRia.ResultSet getResultSet(int columns, int rows)
        {
            var currentOddsData = oddService.getCurrentOdds().Select(a => new OddsData(a)).ToList();

            if (isScatterEnabled)
            {
                foreach (OddsData currentOdds in currentOddsData)
                {
                    currentOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 200);
                }
            }

            if (isBonusEnabled)
            {
                foreach (OddsData currentOdds in currentOddsData)
                {
                    currentOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 200);
                }
            }

            if (isWildEnabled)
            {
                foreach (OddsData currentOdds in currentOddsData)
                {
                    currentOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, 200);
                }
            }

            if (isJackPotEnabled)
            {
                foreach (OddsData currentOdds in currentOddsData)
                {
                    // The jackpot override is 20000, where the other three use 200.
                    currentOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 20000);
                }
            }

            string[][] generatedSymbols = symbolsGenerator.generate(columns, rows, currentOddsData, machineSettings.HEIGHT_CONFIGURATION);
            ResultSet returnValue = new ResultSet(machineSettings.HEIGHT_CONFIGURATION);
            returnValue.flyingSackWinAmountBeforeMult = new FlyingSackGenerator().GenerateSackWin(oddService.getSackOdds(), 0);

            returnValue.setActualAndVisibleSymbols(generatedSymbols);

            // All three must hold: the machine allows sticky wilds, the inherited stickWilds flag
            // is set, and a previous result exists. The first spin never has one.
            if (machineSettings.ENABLE_STICKY_WILDS && stickWilds && lastResult != null)
            {
                // Loops over the previous grid's shape and writes into the new grid at the same
                // indices.
                for (int i = 0; i < lastResult.actualSymbols.Length; i++)
                {
                    for (int j = 0; j < lastResult.actualSymbols[i].Length; j++)
                    {
                        if (lastResult.actualSymbols[i][j] == (int)OddsData.SYMBOLS.WILD)
                        {
                            // The numeric symbol and its item id are both set, so the two stay in
                            // step for that cell.
                            returnValue.actualSymbols[i][j] = (int)OddsData.SYMBOLS.WILD;
                            returnValue.actualSymbolsItemIds[i][j] = OddsData.SYMBOLS.WILD.ToString();
                        }
                    }
                }
            }

            // Stored after the wilds are applied, so a wild stuck this spin is stuck again next
            // spin for as long as the conditions hold.
            lastResult = returnValue.Clone();

            UnityEngine.Debug.Log("Debug Result");
            return returnValue;
        }
    }
}
