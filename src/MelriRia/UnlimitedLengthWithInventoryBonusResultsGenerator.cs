using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class UnlimitedLengthWithInventoryBonusResultsGenerator : IBonusResultsGenerator
    {
        #region IBonusResultsGenerator Members

        /// <summary>
        /// This generator needs an item list; use GenerateBonusResult instead, because this method
        /// always returns null.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {
            Debug.LogError("unlimited length result generator cannot generate a strip with max length");
            return null;
        }

        #endregion IBonusResultsGenerator Members

        /// <summary>
        /// Draws items without replacement until bonusWin is used up, as far as the items can make
        /// it. While some of it is left, an AGAIN entry refills the pool when it empties, or at
        /// random with chance 1 in 2 * items.Count.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResult(int bonusWin, List<int> items)
        {
            List<BonusResultEntry> bonusResults = new List<BonusResultEntry>();
            int countdown = bonusWin;
            List<int> options = new List<int>(items);

            // Ends once no item fits what is left: at zero, or with a remainder no item can make.
            while (countdown >= items.Min())
            {
                int randomIndex = UnityEngine.Random.Range(0, options.Count);
                int randomValue = options[randomIndex];
                // Items bigger than the remaining amount are skipped.
                if (randomValue <= countdown)
                {
                    countdown -= randomValue;
                    options.RemoveAt(randomIndex);
                    bonusResults.Add(new BonusResultEntry(BonusEntryType.DecimalValue, randomValue));
                }

                // No AGAIN once the score is used up: nothing would follow it.
                if (countdown >= items.Min() && (options.Count == 0 || UnityEngine.Random.Range(0, items.Count * 2) == 0))
                {
                    options = new List<int>(items);
                    bonusResults.Add(new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.AGAIN));
                }
            }

            return bonusResults;
        }
    }
}
