/*
 * During free spins, multiplies a winning spin's pay once for each wild on the grid.
 * ModifyResultSetBeforeCalculation must run first on each spin, because it records the free-spin
 * flag that the after-calculation hook checks along with a non-zero win. Each "symbolJ" cell draws
 * a multiplier of 2 or 3 and gets data recording the draw. The multipliers combine by product into
 * the extra pay returned by getReward. Finding a wild marks the reward obtainable until Reset
 * clears it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class WildMultiplierSideExperience : ISideExperience
    {
        private long extraPay;

        private ResultSymbolData[][] symbolsData;

        private bool isRewardObtainable;

        private bool isCascade;

        private long multiplierAmount;

        private bool inFreeSpins;

        public WildMultiplierSideExperience()
        {
            // nothing to be changed.
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            // No odds parser exists for this experience; callers receive null.
            return null;
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
            // nothing to be changed.
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            // nothing to be changed.
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
        {
            // nothing to be changed.
            this.inFreeSpins = inFreeSpins;
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {
            // Non-winning spins and base-game spins add nothing and leave earlier state untouched.
            if (winAmount == 0 || !inFreeSpins)
            {
                return; // Do not check if there is no win, meaning only process result when there is a win
            }
            bool isDoubleMultiplier = false;
            long randomPayMultiplier = 0;
            // Product of all drawn multipliers, starting from 1; wilds drawing 2 and 3 give 6.
            long exceptionalSymbolPay = 1;
            symbolsData = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

            for (int i = 0; i < symbolsData.Length; i++)
            {
                for (int j = 0; j < symbolsData[i].Length; j++)
                {
                    if (symbolsData[i][j].itemIdentifier == "symbolJ")
                    {
                        randomPayMultiplier = getRandomPayMultiplier();

                        if (randomPayMultiplier == 2)
                        {
                            isDoubleMultiplier = true;
                            exceptionalSymbolPay *= 2;
                        }
                        else
                        {
                            isDoubleMultiplier = false;
                            exceptionalSymbolPay *= 3;
                        }
                        symbolsData[i][j].AddSideExperienceData(new WildMultiplierSideExperienceSymbolData(symbolsData[i][j].itemIdentifier, symbolsData[i][j].symbolIdentifier, isDoubleMultiplier));
                        isRewardObtainable = true;
                    }
                }
            }

            if (isRewardObtainable)
            {
                #region MULTIPLIER ADJUSTMENTS
                // Extra pay is the win times the product minus the original win, so a win of 100
                // with multipliers 2 and 3 gives 600 − 100 = 500.
                extraPay = exceptionalSymbolPay * winAmount - winAmount;

                WildMultiplierSideExperienceResultData payMultiplierData = new WildMultiplierSideExperienceResultData(extraPay);
                resultSet.AddSideExperienceResultData(payMultiplierData);
                #endregion
            }
        }       

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            // not used here.
        }

        /// <summary>
        /// Random.value lies in 0..1, so 2 is drawn about 77.4% of the time and 3 otherwise.
        /// </summary>
        private long getRandomPayMultiplier()
        {
            if (Random.value <= 0.7742f)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// extraPay is written only on spins where a wild was found, so this returns the amount
        /// from the latest such spin.
        /// </summary>
        public long getReward()
        {
            return extraPay;
        }

        public void Reset()
        {
            isRewardObtainable = false;
        }

        public bool canCompleteExperience()
        {
            return isRewardObtainable;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }
    }
}
