/*
 * Holds one result symbol, made of an item identifier and a symbol identifier, plus a list of
 * side-experience data that callers can append to or clear.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ResultSymbolData
    {
        public string itemIdentifier;
        public int symbolIdentifier;
        /// <summary>
        /// Starts as an empty list under either constructor; AddSideExperienceData appends entries
        /// with no duplicate check.
        /// </summary>
        public List<ISideExperienceSymbolData> sideExperiences = new List<ISideExperienceSymbolData>();

        private ResultSymbolData() { }

        public ResultSymbolData(string itemIdentifier, int symbolIdentifier)
        {
            this.itemIdentifier = itemIdentifier;
            this.symbolIdentifier = symbolIdentifier;
        }

        public void AddSideExperienceData(ISideExperienceSymbolData sideExperienceData)
        {
            sideExperiences.Add(sideExperienceData);
        }

        public void ClearSideExperienceData()
        {
            sideExperiences.Clear();
        }
    }
}
