/*
 * A cascading spin service that can override symbol odds for testing. Four flags, set through
 * IDebugSpinService, each switch one symbol's odd to 200. getResultSet builds OddsData from the
 * current odds, applies every enabled override to each entry, and generates the symbol grid from
 * them. The flags persist across spins until set again.
 */
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class DebugCascadingSpinService : CascadingSpinService, IDebugSpinService
    {
        /// <summary>
        /// Read on every getResultSet; all start false.
        /// </summary>
        private bool isScatterEnabled;
        private bool isBonusEnabled;
        private bool isWildEnabled;
        private bool isJackPotEnabled;

        public DebugCascadingSpinService(MachineSettings machineSettings, MachineData machineData)
            : base(machineSettings, machineData)
        { }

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

        public override MelriRia.ResultSet getResultSet(int columns, int rows)
        {
            // One OddsData is built per current odds entry, and each override below is applied to
            // every one of them.
            var currentOddsData = oddService.getCurrentOdds().Select(a => new OddsData(a)).ToList();

            if (isScatterEnabled)
            {
                foreach (OddsData currentOdds in currentOddsData)
                {
                    // The same odd of 200 applies to every enabled symbol here, jackpot included.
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
                    currentOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 200);
                }
            }

            // The grid is generated from the overridden odds and the machine's height
            // configuration.
            string[][] generatedSymbols = symbolsGenerator.generate(columns, rows, currentOddsData, machineSettings.HEIGHT_CONFIGURATION);
            ResultSet returnValue = new ResultSet(machineSettings.HEIGHT_CONFIGURATION);
            // The sack win uses the sack odds, which the flags do not touch.
            returnValue.flyingSackWinAmountBeforeMult = new FlyingSackGenerator().GenerateSackWin(oddService.getSackOdds(), 0);

            returnValue.setActualAndVisibleSymbols(generatedSymbols);

            return returnValue;
        }
    }
}
