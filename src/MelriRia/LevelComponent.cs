/*
 * Static level-progression rules: the experience needed for a level, the reward for reaching it,
 * and which bet values each level unlocks. shouldLevelUp compares the player's score with the
 * needed score for the current level. The bet helpers rebuild one fixed level-to-bet table on
 * every call and filter it by level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MelriRia;

namespace MelriRia{
    public class LevelComponent : MonoBehaviour {
        private static readonly int BASE_EXP_PER_LEVEL = 200;
        private static readonly int EXPONENTIAL_FACTOR = 3;

        public LevelComponent () {}

        private static readonly int BASE_REWARD = 300;
        private static readonly int REWARD_STEP = 50;
        private static readonly int MOD_BASE = 100;

        // Use this for initialization
        void Start () {
        }

        // Update is called once per frame
        void Update () {
        }


        public static bool shouldLevelUp(IPlayer player){
            double levelUpExpNeeded = getLevelUpNeededScore (player.getLevel());
            long playerExp = player.getScore ();

            return levelUpExpNeeded <= playerExp;
        }

        /// <summary>
        /// The result is 200 × (n³ − (n−1)³), the gap between consecutive cubes; level 3 gives 200
        /// × (27 − 8) = 3800, and level 1 gives 200.
        /// </summary>
        public static double getLevelUpNeededScore(int currentLevel){
            return BASE_EXP_PER_LEVEL * (
                System.Math.Pow(currentLevel,EXPONENTIAL_FACTOR) - System.Math.Pow(currentLevel-1,EXPONENTIAL_FACTOR)
            );

        }

        public static int getLevelUpBonus(int level){
            // Below level 15 the bonus grows linearly, so level 10 gives 300 + 50 × 10 = 800.
            if (level < 15) {
                return (BASE_REWARD + REWARD_STEP * level);
            }
            // From level 15 the bonus is one hundredth of that level's needed score, rounded down
            // to a multiple of 50: level 15 needs 126200, which gives 1262 and then 1250.
            double lvlExp = getLevelUpNeededScore (level);
            double unroundedBonus = lvlExp / MOD_BASE;
            return Convert.ToInt32(Math.Floor(unroundedBonus/REWARD_STEP)*REWARD_STEP);
        }

        public static int getMaxBetForLevel(int level){
            List<int> betsUnlockedForLevel = getBetsUnlockedForLevel (level);

            // The level must be at least 1, the table's lowest key; for a smaller level the list
            // is empty and this index throws.
            return betsUnlockedForLevel [betsUnlockedForLevel.Count - 1];
        }

        public static int getMaxBetIndexForLevel(int level){
            List<int> betsUnlockedForLevel = getBetsUnlockedForLevel(level);

            return betsUnlockedForLevel.Count-1;
        }

        /// <summary>
        /// True only when the level is exactly one of the table's keys, meaning that reaching it
        /// unlocks a new bet; level 6 gives false.
        /// </summary>
        public static bool hasBetUnlock(int level){
            SortedDictionary<int,int> complete = getCompleteBetUnlockDictionary();

            return complete.ContainsKey(level);
        }

        /**
         * Returns bet unlocks by level. So returned value for KEY of level 2 i.e. [2 : 5] means that this bet will be unlocked
         * at level two, which means that if player reaches level 1 he cannot play with this bet value.
         */
        public static SortedDictionary<int, int> getCompleteBetUnlockDictionary(){
            SortedDictionary<int, int> betUnlocksByLevel = new SortedDictionary<int,int>();

            betUnlocksByLevel.Add(1,1);
            betUnlocksByLevel.Add(2,5);
            betUnlocksByLevel.Add(3,10);
            betUnlocksByLevel.Add(4,20);
            betUnlocksByLevel.Add(5,50);
            betUnlocksByLevel.Add(7,100);
            betUnlocksByLevel.Add(9,200);
            betUnlocksByLevel.Add(13,500);
            betUnlocksByLevel.Add(16,1000);
            betUnlocksByLevel.Add(20,2000);
            betUnlocksByLevel.Add(25,5000);
            betUnlocksByLevel.Add(35,10000);
            betUnlocksByLevel.Add(50,25000);
            betUnlocksByLevel.Add(70,50000);
            betUnlocksByLevel.Add(100,100000);
            betUnlocksByLevel.Add(200,500000);

            return betUnlocksByLevel;
        }

        public static List<int> getBetsUnlockedForLevel(int level){
            SortedDictionary<int, int> betUnlocks = getCompleteBetUnlockDictionary();
            List<int> betBucket = new List<int>();

            // SortedDictionary iterates keys in ascending order, so the first key above the level
            // ends the scan; level 8 collects 1, 5, 10, 20, 50 and 100.
            foreach(KeyValuePair<int,int> kvp in betUnlocks){
                if(kvp.Key <= level){
                    betBucket.Add(kvp.Value);
                }else{
                    break;
                }
            }

            betBucket.Sort();

            return betBucket;
        }
    }
}
