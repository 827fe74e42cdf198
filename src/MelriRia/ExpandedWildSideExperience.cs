using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// For slot machines that have 4 symbols in one id of symbols (WILD_1, or WILD_2) and have a middle reel that expands to wilds with gold halo
    /// </summary>
    public class ExpandedWildSideExperience : ISideExperience    // side experience that tells which indexes of the middle reel to expand
    {
        /// <summary>
        /// Paired with "J_TULIP" when wilds are replaced before odds data has been set.
        /// </summary>
        private const int DEFAULT_NORMAL_SYMBOL_ID = 7;

        private bool[] itemsSet;    // indexes are the reel indexes and each boolean defines whether or not the items in the reel were changed
        private ResultSymbolData[][] resultSymbols; // array with all result symbols
        /// <summary>
        /// Reel indexes 1 to 3 can turn fully wild. On any other reel, an expanding wild is swapped
        /// for a normal symbol.
        /// </summary>
        private List<int> middleReels = new List<int> { 1, 2, 3 }; //this is used to determine which reel is the center reel or the ones that need to have Wild_1 or WILD_2 symbols only
        /// <summary>
        /// List of all possible normal item ids in the middle reels (reel index 1, reel number 2, reel index 3)
        /// </summary>
        private List<string> possibleNormalMiddleReelItemsIds = new List<string>()
        {
            "CROWN", "IRISES", "ORCHID", "LILY_OF_THE_VALLEY", "TULIP", "LFLOWER", "J_IRIS", "J_TULIP"
        };

        private List<OddsData> oddsData;
        private SymbolsGenerator symbolsGenerator;

        public ExpandedWildSideExperience(ISymbolsGenerator i_SymbolsGenerator)
        {
            // Needs the concrete SymbolsGenerator; any other ISymbolsGenerator implementation
            // throws here.
            symbolsGenerator = (SymbolsGenerator)i_SymbolsGenerator;
        }
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
            this.oddsData = oddsData;
        }

        public bool canCompleteExperience()
        {
            return true;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public void Reset()
        {
            
        }

        public long getReward()
        {
            // should always return zero since wilds are not counted and we don't pay coins when getting expanded wilds length 5
            return 0L;
        }

        /// <summary>
        /// A result data entry is added on every call, even when the set holds no expanding wilds.
        /// </summary>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
        {
            WildExpandedSideExperienceResultData sideExperinceResultData = new WildExpandedSideExperienceResultData();
            resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            // Rebuilt on every call, so each middle reel is processed at most once per result set.
            itemsSet = new bool[resultSymbols.Length];
            for (int i = 0; i < resultSymbols.Length; i++)
            {
                for (int j = 0; j < resultSymbols[i].Length; j++)
                {
                    if (resultSymbols[i][j].itemIdentifier == SlotIdsHandler.EXPANDING_WILDS)
                    {
                        if (!middleReels.Contains(i))
                        {
                            SetItemIdentifierWithWildsAndSideExperienceData(resultSymbols[i][j], i);
                        }
                        else
                        {
                            SetItemIdentifiersForMiddleReel(i);
                        }
                    }
                }
            }
            resultSet.AddSideExperienceResultData(sideExperinceResultData);
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {
        }

        public void ModifyResultSetAfterMoreCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {}

        /// <summary>
        /// Only wilds outside the middle reels are replaced here; middle reels keep
        /// EXPANDING_WILDS.
        /// </summary>
        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            for (int i = 0; i < resultSet.actualSymbolsArray.resultSymbols.Length; i++)
            {
                for (int j = 0; j < resultSet.actualSymbolsArray.resultSymbols[i].Length; j++)
                {
                    if (resultSet.actualSymbolsArray.resultSymbols[i][j].itemIdentifier.Equals(SlotIdsHandler.EXPANDING_WILDS) && !middleReels.Contains(i))
                    {
                        SetItemIdentifierWithWildsAndSideExperienceData(resultSet.actualSymbolsArray.resultSymbols[i][j], i);
                    }
                }
            }
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {}

        private void SetItemIdentifiersForMiddleReel(int reelIndex)
        {
            // Integer division: a reel of 4 gives index 2, and a reel of 3 gives index 1. That
            // position is flagged as the top middle.
            int middleSymbolIndex = resultSymbols[reelIndex].Length / 2;
            if (!itemsSet[reelIndex])
            {
                // Checked before any symbol in the reel changes, so earlier replacements cannot
                // affect the decision.
                bool addNormalItems = ShouldAddNormalSymbolsForMiddleReels(reelIndex);

                // Set before the loop, because the caller keeps scanning this reel and would
                // otherwise reprocess it for every further wild.
                itemsSet[reelIndex] = true;
                for (int itemIndex = 0; itemIndex < resultSymbols[reelIndex].Length; itemIndex++)
                {
                    string originalItemIdentifier = resultSymbols[reelIndex][itemIndex].itemIdentifier;
                    int originlSymbolType = resultSymbols[reelIndex][itemIndex].symbolIdentifier;
                    // The whole reel turns wild and keeps each original id in side data. Otherwise
                    // only the wild positions become normal symbols.
                    if (!addNormalItems)
                    {
                        resultSymbols[reelIndex][itemIndex].itemIdentifier = SlotIdsHandler.EXPANDING_WILDS;
                        resultSymbols[reelIndex][itemIndex].symbolIdentifier = SlotIdsHandler.WILD;
                        bool isTopMiddle = itemIndex == middleSymbolIndex;
                        resultSymbols[reelIndex][itemIndex].AddSideExperienceData
                            (new WildExpandedSideExperienceSymbolData(originalItemIdentifier, originlSymbolType, isTopMiddle, reelIndex));
                    }
                    else if(resultSymbols[reelIndex][itemIndex].itemIdentifier == SlotIdsHandler.EXPANDING_WILDS)
                    {
                        SetItemIdentifierWithWildsAndSideExperienceData(resultSymbols[reelIndex][itemIndex], reelIndex); ;
                    }
                }
            }
        }

        /// <summary>
        /// Expanded wilds for middle reel is expanded only if there are no normal symbols on the same column.
        /// So each time we need to check each column and make sure it's composed of wilds only.
        /// </summary>
        private bool ShouldAddNormalSymbolsForMiddleReels(int reelIndex)
        {
            // True as soon as a symbol is neither a listed normal id nor EXPANDING_WILDS. An empty
            // reel gives false.
            bool shouldAddNormalSymbols = false;
            for (int itemIndex = 0; itemIndex < resultSymbols[reelIndex].Length; itemIndex++)
            {
                if (!possibleNormalMiddleReelItemsIds.Contains(resultSymbols[reelIndex][itemIndex].itemIdentifier))
                {
                    //This is not a normal symbol, is it a wild or blank?
                    if (!resultSymbols[reelIndex][itemIndex].itemIdentifier.Equals(SlotIdsHandler.EXPANDING_WILDS))
                    {
                        // it is a blank symbol
                        shouldAddNormalSymbols = true;
                        break;
                    }
                }
            }
            return shouldAddNormalSymbols;
        }

        private void SetItemIdentifierWithWildsAndSideExperienceData(ResultSymbolData item, int reelIndex)
        {
            // With no odds, every replaced wild becomes the same fixed normal symbol.
            if (oddsData == null)
            {
                // if we don't have odds currently, just set them to a default normal symbol
                item.itemIdentifier = "J_TULIP";
                item.symbolIdentifier = DEFAULT_NORMAL_SYMBOL_ID;
            }
            else
            {
                // oddsData is indexed by reel, so it needs an entry for every reel that can hold a
                // wild.
                SymbolOddsData normalSymbolItem = symbolsGenerator.GetNormalSymbolByOdds(oddsData[reelIndex], possibleNormalMiddleReelItemsIds);
                item.itemIdentifier = normalSymbolItem.itemIdentifier;
                item.symbolIdentifier = (int)normalSymbolItem.symbolType;
            }
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
            
        }
    }
}
