/*
 * Tracks, per machine, how many of one target symbol have landed toward a goal, adds a bonus
 * scaled to the bet for each landed target symbol and saves progress through
 * PlayerPreferencesWriter. The constructor calls Reset, which loads the stored target symbol,
 * goal, count and reward, or seeds them when absent. After each spin or cascade, matching symbols
 * get their bonus as attached data, the counters are saved and a progress entry is added to the
 * result set. When the count reaches the goal, canCompleteExperience turns true, and getReward
 * returns the accumulated reward while storing a fresh goal and zeroed counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SymbolSideBarSideExperience : ISideExperience
    {
        /// <summary>
        /// Each prefix is joined with machineTag, so every machine keeps its own goal, count,
        /// reward and target symbol.
        /// </summary>
        public static readonly string CURRENT_GOAL = "symbolSideBar_Current_Goal_";
        public static readonly string NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING = "symbolSideBar_Number_Of_Symbols_Collected_";
        public static readonly string CURRENT_REWARD_STRING = "symbolSideBar_currentReward_";
        public static readonly string CURRENT_SYMBOL_TO_COLLECT = "symbolSideBar_CurrentSmybolToCollect_";

        private int numberOfCurrentlyCollectedSymbols;
        private long currentReward;

        /// <summary>
        /// The starting 100 is replaced by Reset, either from storage or from the odds parser's
        /// goal.
        /// </summary>
        private int goal = 100;
        private string currentSymbolToCollect;
        private string machineTag;
        private List<string> possibleSymbols;
        /// <summary>
        /// Indexed by a result symbol's numeric identifier, so identifier 0 maps to "symbolA" and 7
        /// to "symbolZ". It is also the pool used when no possible symbols were supplied.
        /// </summary>
        private List<string> commonSymbols = new List<string>()
        {
            "symbolA",
            "symbolB",
            "symbolC",
            "symbolD",
            "symbolE",
            "symbolF",
            "symbolY",
            "symbolZ",
        };
        private SymbolSideBarSideExperienceOdds oddsParser = new SymbolSideBarSideExperienceOdds();
        /// <summary>
        /// Last non-zero total bet, used to scale the per-symbol bonus; it is 25 until a spin
        /// reports a real bet.
        /// </summary>
        private long latestTotalBet = 25L;

        public SymbolSideBarSideExperience(string machineTag, List<string> listOfPossibleSymbolsToCollect)
        {
            this.machineTag = machineTag;
            this.possibleSymbols = listOfPossibleSymbolsToCollect;

            // update stats based of values set in stats manager
            Reset();
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
            // not used
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {
            // A zero bet is replaced by the last non-zero one, so the bonus stays scaled to the
            // last real bet.
            if (totalBet == 0)
            {
                totalBet = latestTotalBet;
            }
            else
            {
                latestTotalBet = totalBet;
            }

            SymbolsArray symbolArray = resultSet.actualSymbolsArray;

            List<ResultSymbolData> resultSymbolDataList = symbolArray.getResultSymbolsListWithinDimensions();
            // The bound check keeps identifiers past the end of the common list out of the lookup.
            // A symbol matches when the name at its identifier equals the current target.
            List<ResultSymbolData> targetSymbols = resultSymbolDataList.FindAll(x => ( x.symbolIdentifier < this.commonSymbols.Count && this.commonSymbols[x.symbolIdentifier].Equals(this.currentSymbolToCollect) ));
            ModifySymbols(resultSet, targetSymbols);
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            // No bet is passed here, so cascades use the latestTotalBet stored by the last
            // calculation.
            List<ResultSymbolData> targetSymbols = cascadedSymbols.FindAll(x => x.symbolIdentifier < this.commonSymbols.Count && this.commonSymbols[x.symbolIdentifier].Equals(this.currentSymbolToCollect));
            ModifySymbols(resultSet, targetSymbols);
        }

        /// <summary>
        /// Shared by the spin and cascade paths. Every target symbol gets the same bonus,
        /// ceil(totalBetModifier × latestTotalBet). For example, a modifier of 0.1 on a bet of 25
        /// gives 2.5, rounded up to 3. The bonus is added to the running reward and the symbol to
        /// the count.
        /// </summary>
        private void ModifySymbols(ResultSet resultSet, List<ResultSymbolData> targetSymbols)
        {
            // Add extra reward
            long rewardToAdd = (long)Mathf.Ceil(this.oddsParser.totalBetModifier * this.latestTotalBet);

            // set Symbol data
            foreach (ResultSymbolData symbol in targetSymbols)
            {
                // Add extra data to symbol.
                symbol.AddSideExperienceData(new SymbolSideBarSideExperienceData(rewardToAdd));
                // Added extra data.

                this.currentReward += rewardToAdd;
                this.numberOfCurrentlyCollectedSymbols++;
            }

            // Capping at goal keeps the status at 1 or below, so extra targets in the completing
            // spin still add reward but no count.
            this.numberOfCurrentlyCollectedSymbols = Mathf.Clamp(this.numberOfCurrentlyCollectedSymbols, 0, goal);
            PlayerPreferencesWriter.SetString(NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, "" + numberOfCurrentlyCollectedSymbols);
            PlayerPreferencesWriter.SetString(CURRENT_REWARD_STRING + machineTag, "" + currentReward);

            // When the goal is reached, a different random symbol is chosen and stored;
            // currentSymbolToCollect only picks it up when Reset next reads storage.
            string targetSymbolToModifyAfterCompleting = this.currentSymbolToCollect;
            if (getCurrentStatus() == 1)
            {
                targetSymbolToModifyAfterCompleting = this.getRandomSymbol(this.currentSymbolToCollect);
                PlayerPreferencesWriter.SetString(CURRENT_SYMBOL_TO_COLLECT + machineTag, targetSymbolToModifyAfterCompleting);
            }

            // Added to indicate that side experience succeeded. Send data to present
            resultSet.AddSideExperienceResultData(new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData(currentReward, getCurrentStatus(), numberOfCurrentlyCollectedSymbols, goal, oddsParser.goal, currentSymbolToCollect, targetSymbolToModifyAfterCompleting)));
        }


        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
        {
            // nothing to be modified
        }

        /// <summary>
        /// Progress is the count divided by goal, clamped to 0..1; 40 of 100 gives 0.4.
        /// </summary>
        private float getCurrentStatus()
        {
            return Mathf.Clamp(numberOfCurrentlyCollectedSymbols / ((float)goal), 0f, 1f);
        }

        public bool canCompleteExperience()
        {
            // Exact equality with 1 holds only once the capped count equals goal.
            if (getCurrentStatus() == 1f)
            {
                // Returning true to trigger reward
                return true;
            }
            return false;
        }

        public bool canCompleteExperienceInCascade()
        {
            return canCompleteExperience();
        }

        /// <summary>
        /// Returns the in-memory reward and stores the odds parser's goal with a zero count and
        /// reward. The in-memory count and reward take those zeroed values only when Reset runs.
        /// </summary>
        public long getReward()
        {
            // reset stats.
            goal = oddsParser.goal;
            PlayerPreferencesWriter.SetString(CURRENT_GOAL + machineTag, "" + goal);
            PlayerPreferencesWriter.SetString(NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, "0");
            PlayerPreferencesWriter.SetString(CURRENT_REWARD_STRING + machineTag, "0");
            return currentReward;
        }

        /// <summary>
        /// Each value is read from storage, or seeded when its key is absent with a random symbol,
        /// the odds parser's goal, a zero count or a zero reward. A stored number that fails to
        /// parse becomes 0. The count is then capped at the loaded goal.
        /// </summary>
        public void Reset()
        {
            // get previous symbols
            this.currentSymbolToCollect = getAndSetIfNull(CURRENT_SYMBOL_TO_COLLECT + machineTag, getRandomSymbol());
            Int32.TryParse(getAndSetIfNull(CURRENT_GOAL + machineTag, "" + oddsParser.goal), out goal);
            Int32.TryParse(getAndSetIfNull(NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, "0"), out numberOfCurrentlyCollectedSymbols);
            long.TryParse(getAndSetIfNull(CURRENT_REWARD_STRING + machineTag, "0"), out currentReward);
            numberOfCurrentlyCollectedSymbols = Mathf.Clamp(numberOfCurrentlyCollectedSymbols, 0, goal);
        }

        /// <summary>
        /// With no possible symbols, it draws from the common list until the result differs from
        /// excludedSymbol. With a single possible symbol, that symbol is returned even if excluded,
        /// since redrawing could never find another. The default empty exclusion matches none of
        /// the common names.
        /// </summary>
        private string getRandomSymbol(string excludedSymbol = "")
        {
            string symbol;
            if (possibleSymbols.Count == 0)
            {
                symbol = this.commonSymbols[UnityEngine.Random.Range(0, this.commonSymbols.Count)];
                while (symbol.Equals(excludedSymbol))
                {
                    symbol = this.commonSymbols[UnityEngine.Random.Range(0, this.commonSymbols.Count)];
                }
                return symbol;
            }
            symbol = possibleSymbols[UnityEngine.Random.Range(0, possibleSymbols.Count)];
            if (possibleSymbols.Count > 1)
            {
                while (symbol.Equals(excludedSymbol))
                {
                    symbol = possibleSymbols[UnityEngine.Random.Range(0, possibleSymbols.Count)];
                }
            }
            return symbol;
        }

        /// <summary>
        /// When the key is absent, the default is stored before it is returned, so later reads see
        /// the same value.
        /// </summary>
        public string getAndSetIfNull(string key, string defaultVal)
        {
            if (PlayerPreferencesWriter.HasKey(key))
            {
                return PlayerPreferencesWriter.GetString(key);
            }
            PlayerPreferencesWriter.SetString(key, defaultVal);
            return defaultVal;
        }

        /// <summary>
        /// Reports current progress unchanged, so the goal fills both goal slots and the current
        /// symbol fills both the collected and next-symbol slots.
        /// </summary>
        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            resultSet.AddSideExperienceResultData(new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData(currentReward, getCurrentStatus(), numberOfCurrentlyCollectedSymbols, goal, goal, currentSymbolToCollect, currentSymbolToCollect)));
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return this.oddsParser;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
            // nothing to be changed.
        }
    }

    /// <summary>
    /// Per-symbol payload holding the bonus added to that symbol; the symbol field is not set by
    /// this class.
    /// </summary>
    public class SymbolSideBarSideExperienceData : ISideExperienceSymbolData
    {
        public Symbol symbol;

        public long addedReward;

        public SymbolSideBarSideExperienceData(long addedReward)
        {
            this.addedReward = addedReward;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE; }
        }
    }
}
