/*
 * Chooses a strip length from how the win compares with BonusScoreGenerator.MAX_SCORE_MULTIPLYIER.
 * It then has LimitedLengthBonusResultsGenerator split the win in fixed-length mode and returns
 * the entries sorted ascending. A one-in-N roll, with N set by the win bucket, asks for
 * maxStripLength + 1. Otherwise the length is drawn from a range that depends on the bucket. The
 * length is then capped at the win's unit count, and a length equal to the maximum is cut by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class LimitedLengthBonusResultsGeneratorWithCompletionReward : IBonusResultsGenerator
    {
        /// <summary>
        /// These are the N of the one-in-N roll: 20 for small wins, 12 for middle wins and 2 for
        /// big wins.
        /// </summary>
        const int SMALL_LENGTH_ODD = 12;
        const int LARGER_LENGTH = 20;
        const int LARGEST_LENGTH = 2;

        private System.Random stripLengthRandomGenerator;

        public LimitedLengthBonusResultsGeneratorWithCompletionReward()
        {
            stripLengthRandomGenerator = new System.Random();
        }

        #region IBonusResultsGenerator Members

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {
            // Small means below 30% and big means above 80% of the multiplier. With a multiplier
            // of 1000, a win of 250 is small and 900 is big.
            bool isSmallWin = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER * 0.3 > bonusWin;
            bool isBigWin = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER * 0.8 < bonusWin;

            int randomFactor = 0;

            if (isSmallWin)
            {
                randomFactor = LARGER_LENGTH;
            }
            else if (isBigWin)
            {
                randomFactor = LARGEST_LENGTH;
            }
            else
            {
                randomFactor = SMALL_LENGTH_ODD;
            }

            // Next(0, N) == 0 has chance 1/N.
            bool isOddSucceed = stripLengthRandomGenerator.Next(0, randomFactor) == 0;
            int stripLength = 0;
            int bonusWinCoins = bonusWin / lowestDenominator;
            if (isOddSucceed)
            {
                // One past the maximum, before the caps below.
                stripLength = maxStripLength + 1;
            }
            else if (isBigWin)
            {
                // The upper bound is exclusive: a maximum of 10 gives 6 to 9.
                stripLength = stripLengthRandomGenerator.Next((maxStripLength / 2) + 1, maxStripLength);
            }
            else if (isSmallWin)
            {
                // Gives 1 to maxStripLength − 2.
                stripLength = stripLengthRandomGenerator.Next(1, maxStripLength - 1);
            }
            else
            {
                // Gives 3 to maxStripLength − 1.
                stripLength = stripLengthRandomGenerator.Next(3, maxStripLength);
            }

            if (stripLength > bonusWinCoins)
            {
                stripLength = bonusWinCoins;
            }

            // Trace for maximum 10 and 10 units with a successful roll: 11 is capped to 10, then
            // reduced to 9.
            if (stripLength == maxStripLength)
            {
                stripLength--;
            }

            LimitedLengthBonusResultsGenerator bonusGenerator = new LimitedLengthBonusResultsGenerator();
            bonusGenerator.isFixedLengthStripRequest = true;
            // In fixed-length mode the inner generator uses exactly this length, capped again at
            // the unit count.
            List<BonusResultEntry> bonusResult = bonusGenerator.GenerateBonusResults(bonusWin, stripLength, lowestDenominator);

            return SortBonusResult(bonusResult);
        }

        #endregion IBonusResultsGenerator Members

        private List<BonusResultEntry> SortBonusResult(List<BonusResultEntry> bonusResults)
        {
            // Bubble sort, ascending by integer value; it always runs n full passes and keeps
            // equal values in their order.
            BonusResultEntry[] bonusResultArray = bonusResults.ToArray();

            BonusResultEntry tempSwapEntry = null;
            for (int i = 0; i < bonusResultArray.Length; i++)
            {
                for (int j = 0; j < bonusResultArray.Length - 1; j++)
                {
                    if ((int)(bonusResultArray[j].EntryValue) > (int)(bonusResultArray[j + 1].EntryValue))
                    {
                        tempSwapEntry = bonusResultArray[j + 1];
                        bonusResultArray[j + 1] = bonusResultArray[j];
                        bonusResultArray[j] = tempSwapEntry;
                    }
                }
            }

            List<BonusResultEntry> sortedBonusResults = new List<BonusResultEntry>();
            for (int i = 0; i < bonusResultArray.Length; i++)
            {
                sortedBonusResults.Add(bonusResultArray[i]);
            }

            return sortedBonusResults;
        }
    }
}
