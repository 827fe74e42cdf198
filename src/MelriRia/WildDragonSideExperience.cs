/*
 * Turns common symbols into wilds on one rare spin and, on other spins, tags an existing wild with
 * a random common symbol. A two-state machine drives it. In Buildup, the before-calculation hook
 * rolls ExperienceDisplayOdds and, on success, switches to Completed, adds a result entry flagged
 * true and replaces common symbols with "symbolJ" at symbolReplaceOdds. While still in Buildup,
 * the after-calculation hook rolls BuildupDisplayOdds to tag one existing "symbolJ" and add an
 * entry flagged false. Completed blocks both hooks until Reset returns to Buildup, and spins with
 * sticky wilds are skipped by both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class WildDragonSideExperience : ISideExperience
    {
        private enum State
        {
            Buildup,
            Completed
        }

        private State state;
        private WildDragonSideExperienceOdds oddsParser = new WildDragonSideExperienceOdds();
        private long currentSpinCount;
        /// <summary>
        /// Names checked against a cell's itemIdentifier; a name's position here serves as its
        /// symbol index in the buildup tag.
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

        public WildDragonSideExperience()
        {
            Reset();
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
            // not used
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return this.oddsParser;
        }

        public bool canCompleteExperience()
        {
            // True from the spin that made the replacement until Reset.
            return this.state == State.Completed;
        }

        public bool canCompleteExperienceInCascade()
        {
            // Cascades never complete this experience.
            return false;
        }

        public void Reset()
        {
            this.state = State.Buildup;
        }

        public long getReward()
        {
            // Pays nothing directly; its effect on the spin is the wilds placed into the grid.
            return 0L;
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
        {
            this.currentSpinCount = spinCount;
            if (stickyWilds)
            {
                return;
            }

            // Only a Buildup spin that wins the roll falls through to the replacement below, and
            // every other path returns, so the grid is changed at most once between Resets. At the
            // default 1/800, about one Buildup spin in 800 triggers.
            switch (state)
            {
                case State.Buildup:
                    if (UnityEngine.Random.Range(0f, 1f) < oddsParser.ExperienceDisplayOdds)
                    {
                        state = State.Completed;
                        resultSet.AddSideExperienceResultData(new WildDragonSideExperienceResultData(true));
                    }
                    else
                    {
                        return;
                    }
                    break;
                case State.Completed:
                    return;
            }

            // modify result symbolArray        
            ResultSymbolData[][] resultSymbolsWithinDimensions = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            
            // Counts replacements for the analytics event sent after the loop; its state is always
            // Completed, since only the triggering spin gets this far.
            int numberOfSymbolReplacements = 0;
            for (int reelCount = 0; reelCount < resultSymbolsWithinDimensions.Length; reelCount++)
            {
                for (int symbolCount = 0; symbolCount < resultSymbolsWithinDimensions[reelCount].Length; symbolCount++)
                {
                    // Only common symbols are eligible, and each is replaced when its roll is at
                    // most symbolReplaceOdds; at the default 0.55, about 11 of 20 common cells
                    // turn wild.
                    if (commonSymbols.Contains(resultSymbolsWithinDimensions[reelCount][symbolCount].itemIdentifier))
                    {
                        if(UnityEngine.Random.Range(0f, 1f) > oddsParser.symbolReplaceOdds)
                        {
                            continue;
                        }

                        // replace symbol
                        string origItemIdentifier = resultSymbolsWithinDimensions[reelCount][symbolCount].itemIdentifier;
                        int origSymbolIdentifier = resultSymbolsWithinDimensions[reelCount][symbolCount].symbolIdentifier;

                        // The original name and identifier were read first, so the attached data
                        // keeps what the cell held before it became symbolJ with the WILD
                        // identifier.
                        resultSymbolsWithinDimensions[reelCount][symbolCount].itemIdentifier = "symbolJ";
                        resultSymbolsWithinDimensions[reelCount][symbolCount].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
                        numberOfSymbolReplacements++;
                        resultSymbolsWithinDimensions[reelCount][symbolCount].AddSideExperienceData(new WildDragonSideExperienceSymbolData(origItemIdentifier, origSymbolIdentifier));
                    }
                }
            }

            // Analytics
            AnalyticsManager.instance.reportEventWithStandardParameters(
                "SIDE EXPERIENCE ADDED"
                , new Dictionary<string, string>
                {
                    { "numberOfSymbols", numberOfSymbolReplacements.ToString() },
                    { "experienceState", state.ToString() }
                }
            );
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {
            if (stickyWilds)
            {
                return;
            }
            switch (state)
            {
                case State.Buildup:
                    // At the default 0.0167, about one Buildup spin in 60 tries this tag.
                    if (UnityEngine.Random.Range(0f, 1f) < oddsParser.BuildupDisplayOdds)
                    {
                        // modify resultset
                        ResultSymbolData[][] resultSymbolsWithinDimensions = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                        List<ResultSymbolData> availableSymbols = new List<ResultSymbolData>();
                        
                        for (int reelCount = 0; reelCount < resultSymbolsWithinDimensions.Length; reelCount++)
                        {
                            for (var symbolCount = 0; symbolCount < resultSymbolsWithinDimensions[reelCount].Length; symbolCount++)
                            {
                                // Gathers the wilds already on the grid; if none landed, nothing
                                // is tagged and no entry is added.
                                if (resultSymbolsWithinDimensions[reelCount][symbolCount].itemIdentifier == "symbolJ")
                                {
                                    availableSymbols.Add(resultSymbolsWithinDimensions[reelCount][symbolCount]);
                                }
                            }
                        }

                        if (availableSymbols.Count > 0)
                        {
                            // The chosen cell keeps its wild identifiers; only the attached data
                            // names a random common symbol and its index in commonSymbols, from 0
                            // to 7.
                            string itemIdentifier = commonSymbols[UnityEngine.Random.Range(0, commonSymbols.Count)];
                            ResultSymbolData symbol = availableSymbols[UnityEngine.Random.Range(0, availableSymbols.Count)];

                            int symbolIndex = commonSymbols.IndexOf(itemIdentifier);
                            symbol.AddSideExperienceData(new WildDragonSideExperienceSymbolData(itemIdentifier,symbolIndex));
                            resultSet.AddSideExperienceResultData(new WildDragonSideExperienceResultData(false));

                            // Analytics
                            AnalyticsManager.instance.reportEventWithStandardParameters(
                                "SIDE EXPERIENCE ADDED"
                                , new Dictionary<string, string>
                                {
                                    { "numberOfSymbols", "1" },
                                    { "experienceState", state.ToString() }
                                }
                            );
                        }
                    }
                    break;
            }
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            // not NEEDED
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
            // nothing to be changed.
        }
    }
}
