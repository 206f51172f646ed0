/*
 * Splits a bonus win into a strip of entries that are multiples of lowestDenominator and aim to
 * sum to bonusWin. The strip length is chosen by two flags: the maximum when
 * isFixedLengthStripRequest is set, a random value from MinimumLengthStrip up when
 * isMinLengthStripRequest is set, otherwise a random value from 1 to the maximum. Random weights
 * give each entry a proportional share of at least one unit, the last entry takes any leftover,
 * and entries are inserted at random positions. A correction pass then removes or adds one
 * denominator at a time when the total overshoots or falls short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class LimitedLengthBonusResultsGenerator : IBonusResultsGenerator
    {
        public bool isFixedLengthStripRequest { private get; set; }//if true then only fixed max strip will be generated
        public LimitedLengthBonusResultsGenerator()
        {
            isFixedLengthStripRequest = false;
            isMinLengthStripRequest = false;
        }

        public bool isMinLengthStripRequest { private get; set; }
        /// <summary>
        /// Clamped and written back on each call, so a stored value above a later call's maximum
        /// shrinks permanently.
        /// </summary>
        public int MinimumLengthStrip { private get; set; }

        #region IBonusResultsGenerator Members

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {
            // Only logs. The remainder is dropped by the integer division below: 1050 with
            // denominator 100 gives 10 units.
            if ((bonusWin % lowestDenominator) != 0)
            {
                Debug.Log(string.Format("bonus win {0} is not divisible by lowest dinominator {1}", bonusWin, lowestDenominator));
            }
            List<BonusResultEntry> bonusResults = new List<BonusResultEntry>();
            List<int> randomDifferentArray = new List<int>();
            System.Random randomDifferenceGenerator = new System.Random();

            int finalStripLength = 0;
            int stripSum = 0;
            int bonusWinCoins = bonusWin / lowestDenominator;

            // Caps the length at the number of units: a maximum of 8 with 5 units gives 5.
            maxStripLength = Mathf.Min(maxStripLength, bonusWinCoins);

            MinimumLengthStrip = Mathf.Min(MinimumLengthStrip, maxStripLength);

            if (isFixedLengthStripRequest)
            {
                finalStripLength = maxStripLength;
            }
            else if (isMinLengthStripRequest)
            {
                // The upper bound of Next is exclusive, hence +1, so the maximum itself can be
                // drawn.
                finalStripLength = randomDifferenceGenerator.Next(MinimumLengthStrip, maxStripLength + 1);
            }
            else
            {
                // Gives 1 to maxStripLength: Next() = 17 with a maximum of 5 gives 17 % 5 + 1 = 3.
                // Requires maxStripLength ≥ 1.
                finalStripLength = (randomDifferenceGenerator.Next() % maxStripLength) + 1;
            }
            //generate random values
            for (int i = 0; i < finalStripLength; i++)
            {
                // Each weight is 1 to bonusWinCoins.
                int randomDifference = (randomDifferenceGenerator.Next() % (bonusWinCoins)) + 1;
                randomDifferentArray.Add(randomDifference);
                stripSum += randomDifference;
            }

            int remaningAmt = bonusWinCoins;
            int stripPart = 0;
            int calculatedWin = 0;
            //calculate with percentage
            for (int i = 0; i < finalStripLength; i++)
            {
                // Trace for 10 units with weights 2, 3, 4 (sum 9): the shares are 2.22, 3.33 and
                // 4.44, truncated to 2, 3 and 4. That leaves 1 unit, which goes to the last entry,
                // giving 5.
                float percent = (float)randomDifferentArray[i] / stripSum;
                int randomValue = (int)(bonusWinCoins * percent);
                // Raising a zero share to one unit can push the total past the win; the correction
                // pass handles that.
                if (randomValue == 0)
                {
                    randomValue = 1;
                }
                remaningAmt -= randomValue;

                // Only a positive leftover goes to the last entry; an overshoot is left for the
                // correction pass.
                if (i == finalStripLength - 1 && remaningAmt > 0)
                {
                    randomValue += remaningAmt;
                }

                stripPart = randomValue * lowestDenominator;
                // Inserts before a random existing entry, never at the end once the list is
                // non-empty, which scrambles the order.
                int insertIndex = bonusResults.Count > 0 ? randomDifferenceGenerator.Next() % bonusResults.Count : 0;
                bonusResults.Insert(insertIndex, new BonusResultEntry(BonusEntryType.DecimalValue, stripPart));
                calculatedWin += stripPart;
            }
            // The mismatch in units: positive means an overshoot. Integer division drops a
            // remainder below one denominator, so an indivisible win can still give 0.
            int fixAmt = (calculatedWin - bonusWin) / lowestDenominator;

            if (fixAmt != 0)
            {
                UnityEngine.Debug.Log(String.Format("fix Amount required {0} ", fixAmt));
                UnityEngine.Debug.Log(string.Format("bonus win is {0} ", bonusWin));
                UnityEngine.Debug.Log(string.Format("calculated win is {0} ", calculatedWin));
                // Limits the overshoot loop to length² − 1 passes, because the counter is
                // decremented before it is checked.
                int safecheck = finalStripLength * finalStripLength;
                BonusResultEntry tempEntry = null;

                if (fixAmt >= 0)
                {
                    while (fixAmt != 0)
                    {
                        safecheck--;
                        if (safecheck == 0)
                        {
                            break;
                        }

                        for (int i = 0; i < finalStripLength; i++)
                        {
                            // Only entries that stay at least one denominator after a reduction
                            // are reduced.
                            if ((((int)bonusResults[i].EntryValue) - lowestDenominator) >= lowestDenominator)
                            {
                                tempEntry = new BonusResultEntry(BonusEntryType.DecimalValue, ((int)bonusResults[i].EntryValue) - lowestDenominator);
                                bonusResults.RemoveAt(i);
                                // The reduced entry is appended at the end in place of the
                                // original.
                                bonusResults.Add(tempEntry);
                                fixAmt--;
                                if (fixAmt == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Only an empty strip falls short; it gets one entry to take up the win.
                    if (finalStripLength == 0)
                    {
                        // A zero placeholder that the loop below raises one denominator at a time.
                        bonusResults.Add(new BonusResultEntry(BonusEntryType.DecimalValue, 0));
                        finalStripLength = 1;
                    }
                    while (fixAmt != 0)
                    {
                        for (int i = 0; i < finalStripLength; i++)
                        {
                            // Adds one denominator to entries in turn until the shortfall is
                            // closed.
                            tempEntry = new BonusResultEntry(BonusEntryType.DecimalValue, ((int)bonusResults[i].EntryValue) + lowestDenominator);
                            bonusResults.RemoveAt(i);
                            bonusResults.Add(tempEntry);

                            // fixAmt is negative here, so each added unit moves it up toward zero.
                            fixAmt++;
                            if (fixAmt == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return bonusResults;
        }

        #endregion IBonusResultsGenerator Members
    }
}
