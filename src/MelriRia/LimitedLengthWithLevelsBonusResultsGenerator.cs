/*
 * Splits a bonus win into decimal entries in units of lowestDenominator and may insert one
 * LEVEL_UP entry. Random weights are scaled to the win and rounded up. The entries are then
 * trimmed one denominator at a time until the sum no longer exceeds the win. A level is placed
 * whenever the strip has at least m_LevelItemsAmount entries, and otherwise with chance 1 in 2.
 * When it is placed, the values are sorted, the level is inserted, and each side is shuffled
 * separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class LimitedLengthWithLevelsBonusResultsGenerator : IBonusResultsGenerator
    {
        #region IBonusResultsGenerator Members

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {
            List<BonusResultEntry> bonusResultEntries = new List<BonusResultEntry>();

            // Caps the strip length at the number of units.
            maxStripLength = Mathf.Min(maxStripLength, bonusWin / lowestDenominator);//limit the strip length

            bonusWin /= lowestDenominator;

            // Integer Range excludes its upper bound, so this gives 1 to maxStripLength − 2: a
            // maximum of 6 gives 1 to 4.
            int stripLength = UnityEngine.Random.Range(1, maxStripLength - 1);

            List<float> results = new List<float>();

            float totalSum = 0;

            for (int i = 0; i < stripLength; i++)
            {
                // Each weight is 1 to bonusWin − 1 units.
                results.Insert(i, UnityEngine.Random.Range(1, bonusWin));
                totalSum += results[i];
            }

            for (int i = 0; i < stripLength; i++)
            {
                // Rounding up can overshoot by fewer units than there are entries: 10 units with
                // weights 1, 1, 1 gives 4, 4, 4 = 12.
                results[i] = Mathf.CeilToInt((results[i] / totalSum) * bonusWin);
            }

            totalSum = 0;

            for (int i = 0; i < stripLength; i++)
            {
                results[i] *= lowestDenominator;
                totalSum += results[i];
            }

            bonusWin *= lowestDenominator;

            // Goes round the entries until the total is down to bonusWin: the overshoot can exceed
            // the number of entries above one denominator.
            for (int i = 0; totalSum > bonusWin; i = (i + 1) % stripLength)
            {
                // Entries at one denominator are skipped, so none drops below it. Continuing the
                // trace, 4, 4, 4 becomes 3, 4, 4 and then 3, 3, 4 = 10 units.
                if (results[i] > lowestDenominator)
                {
                    totalSum -= lowestDenominator;
                    results[i] -= lowestDenominator;
                }
            }

            bool isLevelPlaced = false;
            int levelPosition = 0;

            // With m_LevelItemsAmount = 6, a strip of 6 draws a position of 1 to 4, and a strip of
            // 8 draws 3 to 4.
            if (stripLength >= m_LevelItemsAmount)
            {
                isLevelPlaced = true;
                levelPosition = UnityEngine.Random.Range(stripLength - m_LevelItemsAmount + 1, m_LevelItemsAmount - 1);
            }
            else if (UnityEngine.Random.Range(0, 2) == 0)
            {
                isLevelPlaced = true;
                // Shorter strips place the level with chance 1 in 2, at a position from 0 to
                // stripLength − 2.
                levelPosition = UnityEngine.Random.Range(0, stripLength - 1);
            }

            if (isLevelPlaced)
            {
                // Sorting before the insertion means every value before the level is at most every
                // value after it, even after the per-side shuffles.
                results.Sort();
            }

            for (int i = 0; i < stripLength; i++)
            {
                BonusResultEntry entry = new BonusResultEntry(BonusEntryType.DecimalValue, Mathf.CeilToInt(results[i]));
                bonusResultEntries.Add(entry);
            }

            if (isLevelPlaced)
            {
                BonusResultEntry entry = new BonusResultEntry(BonusEntryType.EnumValue, BonusLevelsEnum.LEVEL_UP);
                bonusResultEntries.Insert(levelPosition, entry);

                // The shuffles cover indices up to just before the level and from just after it to
                // the end; with a position of 0 the first range is empty.
                ShuffleArray(bonusResultEntries, 0, levelPosition - 1);
                ShuffleArray(bonusResultEntries, levelPosition + 1, bonusResultEntries.Count - 1);
            }

            return bonusResultEntries;
        }

        #endregion IBonusResultsGenerator Members

        /// <summary>
        /// Set to 1 by the constructor.
        /// </summary>
        public int m_MaxLevels { get; set; }

        /// <summary>
        /// Defaults to 6. It is both the strip length that forces a level and a bound on the
        /// level's position.
        /// </summary>
        public int m_LevelItemsAmount { get; set; }

        public LimitedLengthWithLevelsBonusResultsGenerator()
        {
            m_MaxLevels = 1;
            m_LevelItemsAmount = 6;
        }

        private List<BonusResultEntry> MakeValueArrayToBonusResultEntryList(int[] bonusResult)
        {
            List<BonusResultEntry> bonusList = new List<BonusResultEntry>();

            for (int i = 0; i < bonusResult.Length; i++)
            {
                BonusResultEntry entry = new BonusResultEntry(BonusEntryType.DecimalValue, Mathf.CeilToInt(bonusResult[i]));
                bonusList.Add(entry);
            }

            return bonusList;
        }

        /// <summary>
        /// Shuffles the inclusive range [startPos, endPos] in place by swapping each slot with a
        /// random one at or after it, and returns the same list.
        /// </summary>
        private List<T> ShuffleArray<T>(List<T> array, int startPos, int endPos)
        {
            for (int i = startPos; i < endPos; i++)
            {
                T temp = array[i];
                // endPos is the last index to shuffle, so the exclusive upper bound is endPos + 1.
                int randomizedPosition = UnityEngine.Random.Range(i, endPos + 1);
                array[i] = array[randomizedPosition];
                array[randomizedPosition] = temp;
            }
            return array;
        }
    }
}
