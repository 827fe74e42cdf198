/*
 * Swaps the constant reels for a free-spin set and, while that set is active, turns stacked
 * expanding wilds into a wild variation. OnAddedFreeSpins picks a feature reel by the awarded spin
 * count, switches the generator to its tag, records which symbols may replace wilds, and adds to a
 * countdown. Each ModifyResultSetAfterCalculation converts wilds and spends one count, restoring
 * the original reels when the count reaches zero. The converted symbols carry side-experience data
 * that the matching director later collects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ConstReelsChangedDuringFreeSpinsSideExperience : ISideExperience
    {
        private SymbolsGeneratorConstReel symbolsGeneratorConstReel;
        private FeatureReels[] featureReels;

        private int reelSideExperienceFreeSpinsCountdown = 0;

        private List<string> symbolsToTurnWild;
        private SymbolsGeneratorConstReel symbolsGenerator;

        public ConstReelsChangedDuringFreeSpinsSideExperience(ISymbolsGenerator symbolsGenerator, FeatureReels[] featureReels)
        {
            this.featureReels = featureReels;
            // The cast throws InvalidCastException unless the generator passed in is a
            // SymbolsGeneratorConstReel.
            this.symbolsGeneratorConstReel = (SymbolsGeneratorConstReel)symbolsGenerator;
        }

        public bool canCompleteExperience()
        {
            return true;
        }

        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        public long getReward()
        {
            return 0;
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void Reset()
        {
            
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
        {
        }

        /// <summary>
        /// While the countdown runs, each call converts wilds and spends one count. For example, 10
        /// awarded spins give ten conversions, and the tenth call restores the original reels. With
        /// the countdown at zero, the reels are reset on every call.
        /// </summary>
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet,  bool stickyWilds, long winAmount)
        {
            if(reelSideExperienceFreeSpinsCountdown > 0)
            {
                addToResultSet(resultSet);
                reelSideExperienceFreeSpinsCountdown--;
                if (reelSideExperienceFreeSpinsCountdown == 0) symbolsGeneratorConstReel.resetReelToOriginalReel();
            } else
            {
                symbolsGeneratorConstReel.resetReelToOriginalReel();
                reelSideExperienceFreeSpinsCountdown = 0;
            }
        }

        /// <summary>
        /// Cascades convert wilds without checking or spending the countdown.
        /// </summary>
        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            addToResultSet(resultSet);
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            // nothing to do here...
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
            if (freeSpins > 0)
            {
                // Only an award made while the countdown is zero switches reels. Spins added while
                // it is running just extend it, keeping the current reel set and wild list.
                if (reelSideExperienceFreeSpinsCountdown == 0)
                {
                    symbolsGeneratorConstReel.SetConstantReelsDefinitionsByTag(featurReelTagForFreeSpins(freeSpins));
                }
            } // in case of 0 nothing to do...
            reelSideExperienceFreeSpinsCountdown += freeSpins;
        }

        /// <summary>
        /// Matches on an exact spin count. With no match it logs an error and falls back to the
        /// first feature reel's tag, leaving symbolsToTurnWild unchanged. An empty featureReels
        /// array throws at the fallback.
        /// </summary>
        private string featurReelTagForFreeSpins(int freeSpins)
        {
            foreach(FeatureReels featureReel in featureReels)
            {
                if(featureReel.freeSpins == freeSpins)
                {
                    symbolsToTurnWild = featureReel.symbolsToWild;
                    return featureReel.fetuareReelsTag; // no break needed since this is a function and will stop executing
                }
            }
            LogManager.sharedManager.LogError("no feature reels found for this scatter which initiated this feature. Please check the config files");
            return featureReels[0].fetuareReelsTag; // returning the first feature reel as a default in case none was found
        }

        private void addToResultSet(ResultSet resultSet)
        {
            ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

            // Column 0 is never converted. A column changes only when it holds two or more
            // expanding wilds, and then all of them get the same randomly chosen symbol; for
            // example, three wilds in column 2 all become one pick from the list.
            for (int column = 1; column < symbols.Length; column++)
            {
                int countOfWildSymbolsInColumn = countWildSymbols(symbols[column]);
                if (countOfWildSymbolsInColumn > 1)
                {
                    string wildVariationSymbol = symbolsToTurnWild[UnityEngine.Random.Range(0, symbolsToTurnWild.Count)];
                    for (int row = 0; row < symbols[0].Length; row++)
                    {
                        if (symbols[column][row].itemIdentifier == SlotIdsHandler.EXPANDING_WILDS)
                        {
                            symbols[column][row].itemIdentifier = wildVariationSymbol;
                            // Names in symbolsToWild must match OddsData.SYMBOLS members exactly,
                            // or Enum.Parse throws ArgumentException.
                            symbols[column][row].symbolIdentifier = (int)Enum.Parse(typeof(OddsData.SYMBOLS), wildVariationSymbol); 
                            symbols[column][row].AddSideExperienceData(new ConstReelsChangedDuringFreeSpinsSymbolData(symbols[column][row]));
                        }
                    }
                    
                }
            }
        }

        private int countWildSymbols(ResultSymbolData[] column)
        {
            int countOfWildSymbolsInColumn = 0;
            for (int row = 0; row < column.Length; row++)
            {
                if (column[row].itemIdentifier == SlotIdsHandler.EXPANDING_WILDS)
                {
                    ++countOfWildSymbolsInColumn;
                }
            }
            return countOfWildSymbolsInColumn;
        }

        
    }
}
