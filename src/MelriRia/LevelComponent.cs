/*
 * Computes leveling thresholds, level-up rewards and the bet amounts each player level unlocks,
 * all through static methods; the Unity lifecycle methods are empty. The score needed for a level
 * is the difference of two cubic thresholds, which both the level-up check and the bonus for
 * levels 15 and up reuse. Each bet query rebuilds the fixed level-to-bet table and walks it in
 * ascending level order.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class LevelComponent : MonoBehaviour
    {

        private static readonly int BASE_LEVEL_UP_BONUS = 200;
        private static readonly int LEVEL_UP_BONUS_POWER = 3;
        private static readonly int LEVEL_BONUS_OVER_10 = 300;
        private static readonly int LEVEL_BONUS_SLOPE_UNDER_10 = 50;
        private static readonly int LEVEL_BONUS_DIVISOR_OVER_10 = 100;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Compares the whole current score against the per-level increment for the current level,
        /// not against a cumulative total.
        /// </summary>
        public static bool shouldLevelUp(IPlayer player)
        {
            double neededScore = getLevelUpNeededScore(player.getLevel());
            long currentScore = player.getScore();
            return neededScore <= currentScore;
        }

        public static double getLevelUpNeededScore(int currentLevel)
        {
            double levelUpBonusTotal = BASE_LEVEL_UP_BONUS * GameConfig.data.MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING;
            double nextLevelThreshold = levelUpBonusTotal * Math.Pow(currentLevel, LEVEL_UP_BONUS_POWER);
            double currentLevelThreshold = levelUpBonusTotal * Math.Pow(currentLevel - 1, LEVEL_UP_BONUS_POWER);
            // Needed score is the base times L cubed minus (L-1) cubed, so level 2 needs 7 times
            // the base and level 1 just the base.
            return nextLevelThreshold - currentLevelThreshold;
        }

        public static int getLevelUpBonus(int level)
        {
            // Below 15 the bonus is linear: level 10 gives 300 + 500 = 800.
            if (level < 15)
            {
                return LEVEL_BONUS_OVER_10 + LEVEL_BONUS_SLOPE_UNDER_10 * level;
            }

            double nextLevelUpNeeded = getLevelUpNeededScore(level);
            double gemsFromNextLevelUpneeded = nextLevelUpNeeded / LEVEL_BONUS_DIVISOR_OVER_10;

            // Rounds down to a multiple of 50; with a multiplier of 1, level 15 needs 126,200,
            // giving 1262 and then 1250.
            int roundedGemsFromNextLevelUpNeeded = Convert.ToInt32(Math.Floor(gemsFromNextLevelUpneeded / 50) * 50);

            return roundedGemsFromNextLevelUpNeeded;
        }

        public static int getMaxBetForLevel(int level)
        {
            List<int> betsListForLevel = getBetsUnlockedForLevel(level);
            // Expects level 1 or higher so the list is non-empty; the last entry is the largest
            // bet.
            return betsListForLevel[betsListForLevel.Count - 1];
        }

        public static int getMaxBetIndexForLevel(int level)
        {
            List<int> betsListForLevel = getBetsUnlockedForLevel(level);
            return betsListForLevel.Count - 1;
        }

        /// <summary>
        /// True only on exact unlock levels, e.g. 7 but not 8.
        /// </summary>
        public static bool hasBetUnlock(int level)
        {
            SortedDictionary<int, int> betsUnlockedForLevel = getCompleteBetUnlockDictionary();
            return betsUnlockedForLevel.ContainsKey(level);
        }

        /// <summary>
        /// Gets the Complete LevelStart -> BetAmount dictionary
        /// </summary>
        /// <returns>The complete bet unlock dictionary.</returns> 
        public static SortedDictionary<int, int> getCompleteBetUnlockDictionary()
        {
            // A new dictionary is built on each call, so callers may change it freely; keys and
            // bet values both rise together.
            SortedDictionary<int, int> betsUnlockedForLevel = new SortedDictionary<int, int>
            {
            { 1, 1},
            { 2, 5},
            { 3, 10 },
            { 4, 20 },
            { 5, 50 },
            { 7, 100 },
            { 9, 200},
            { 13, 500},
            { 16, 1000},
            { 20, 2000},
            { 25, 5000},
            { 35, 10000},
            { 50, 25000},
            { 70, 50000},
            { 100, 100000},
            { 200, 500000}
            };

            return betsUnlockedForLevel;
        }

        public static List<int> getBetsUnlockedForLevel(int level)
        {
            return getBetsUnlockedForLevel(level, 0);
        }

        public static List<int> getBetsUnlockedForLevel(int level, int minBet)
        {
            SortedDictionary<int, int> betsUnlockedForLevel = getCompleteBetUnlockDictionary();
            List<int> bets = new List<int>();

            foreach (KeyValuePair<int, int> kvp in betsUnlockedForLevel)
            {
                // Stops at the first later-level bet above minBet; later bets up to minBet still
                // count, so level 3 with minBet 20 yields 1, 5, 10, 20.
                if (kvp.Key > level && kvp.Value > minBet)
                {
                    break;
                }

                bets.Add(kvp.Value);
            }

            bets.Sort();

            return bets;
        }

        public static int getMinimumIndexbyAmount(int i_amount)
        {
            int index = 0;
            SortedDictionary<int, int> betsUnlockedForLevel = getCompleteBetUnlockDictionary();

            foreach (var item in betsUnlockedForLevel.Keys)
            {
                int Amount = betsUnlockedForLevel[item];

                // Returns the position of the first bet at least i_amount, e.g. 150 gives 6 (the
                // 200 bet); amounts above every bet give 16.
                if (Amount >= i_amount)
                    break;
                index += 1;
            }

            return index;
        }
    }
}
