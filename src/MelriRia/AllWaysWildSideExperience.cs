/*
 * Turns one whole reel wild on each spin and in the initial result. A reel index is drawn by
 * weight from the odds object, and every symbol on that reel is rewritten as a wild and tagged
 * with side-experience symbol data. The odds object holds one weight per reel. It starts from
 * built-in defaults and can be overwritten by Parse from side-experience JSON. The experience pays
 * no reward of its own and always reports that it can complete, including in cascades.
 */
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

namespace MelriRia
{
    public class AllWaysWildSideExperience : ISideExperience
    {
        /// <summary>
        /// Returned by getSideExperinceOddsParser, so any weights written by its Parse are the ones
        /// the reel draw reads.
        /// </summary>
        private AllWaysWildSideExperienceOdds _allWaysWildSideExperienceOdds = new AllWaysWildSideExperienceOdds();
        public AllWaysWildSideExperience()
        {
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
            // Runs before win calculation, so the wild reel counts toward this spin's wins.
            this.addWildsToResultSetReels(resultSet.actualSymbols[this._getRandomReelIdx()]);
        }
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            this.addWildsToResultSetReels(resultSet.actualSymbols[this._getRandomReelIdx()]);
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return this._allWaysWildSideExperienceOdds;
        }

        /// <summary>
        /// Changes the reel's existing ResultSymbolData objects in place: each keeps its position
        /// but takes the wild identifier and type, and gains one
        /// AllWaysWildSideExperienceSymbolData entry per call.
        /// </summary>
        private void addWildsToResultSetReels(ResultSymbolData[] reel){
            foreach (ResultSymbolData resultSymbolData in reel)
            {
                resultSymbolData.itemIdentifier = "Wild";
                resultSymbolData.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
                resultSymbolData.sideExperiences.Add(new AllWaysWildSideExperienceSymbolData());
            }
        }

        /// <summary>
        /// Weighted draw over reels. With the default weights {0, 4, 7, 10, 0} the total is 21 and
        /// rnd falls in 0..20: 0-3 picks reel 1, 4-10 picks reel 2 and 11-20 picks reel 3, while
        /// reels 0 and 4 are never chosen.
        /// </summary>
        private int _getRandomReelIdx()
        {
            int total = 0;
            for (int i = 0; i < this._allWaysWildSideExperienceOdds.AllWaysWildReelOdds.Length; i++)
            {
                total += this._allWaysWildSideExperienceOdds.AllWaysWildReelOdds[i];
            }
            int rnd = Random.Range(0, total);

            int accWeight = 0;
            for (int i = 0; i < this._allWaysWildSideExperienceOdds.AllWaysWildReelOdds.Length; i++)
            {
                accWeight += this._allWaysWildSideExperienceOdds.AllWaysWildReelOdds[i];
                if (rnd < accWeight)
                {
                    return i;
                }
            }
            // Reached only when no cumulative weight exceeds the draw, as when every weight is
            // zero; reel 0 is then used.
            return 0;
        }
    }

    public class AllWaysWildSideExperienceOdds : ISideExperienceOdds
    {
        private int[] _allWaysWildReelOddsArray;

        public AllWaysWildSideExperienceOdds()
        {
            this._setDefaultValues();
        }

        public int[] AllWaysWildReelOdds{
            get{
                return this._allWaysWildReelOddsArray;
            }
        }

        private void _setDefaultValues()
        {
            this._allWaysWildReelOddsArray = new int[] {0, 4, 7, 10, 0};
        }

        public void Parse(JSONObject jsonObject)
        {
            bool validParsing = true;
            // A missing experienceName, or one naming another experience, leaves the current
            // weights untouched and logs nothing.
            if (jsonObject.hasFieldOfType ("experienceName", JSONObject.Type.STRING))
            {
                if (string.Equals(jsonObject.GetField("experienceName").str, this.getOddsUniqueName()))
                {
                    if (jsonObject.hasFieldOfType ("reelOdds", JSONObject.Type.ARRAY))
                    {
                        JSONObject jsonReelsOdds = jsonObject.GetField ("reelOdds");
                        // Always builds exactly five weights, one per reel, and truncates each
                        // JSON number to an int.
                        this._allWaysWildReelOddsArray = new int[5];
                        for (int i = 0; i < this._allWaysWildReelOddsArray.Length; i++)
                        {
                            this._allWaysWildReelOddsArray [i] = (int)jsonReelsOdds[i].f;
                        }
                    }
                    else
                    {
                        validParsing = false;
                    }
                }
            }
            if (!validParsing)
            {
                LogManager.sharedManager.LogError ("Warning: problem when parsing json response JSON-object:side_experience");
                this._setDefaultValues();
            }
        }
        
        public string getOddsUniqueName(){
            return MelriRia.SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE.ToString();
        }
        
        public MelriRia.SideExperienceDataType getDataType(){
            return MelriRia.SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE;
        }
    }
}
