/*
 * Turns the genie data left on result symbols into a GenieSideExperienceWin after a spin is ruled
 * in. getExperienceWin scans every result symbol and collects all genie data, and separately the
 * entries flagged IsNeedsToBeChanged. With none flagged it returns null, meaning no genie win. The
 * win amount is passed through unchanged from spinResult.sideExperincesWins.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class GenieSideExperienceDirector : ISideExperienceDirector
    {
        /// <summary>
        /// Called after a spin result is ruled in to check whether any win from this side experience should be made.
        /// </summary>
        /// <returns>The experience win.</returns>
        public IWin getExperienceWin(ISpinResult spinResult)
        {
            List<ResultSymbolData> resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<GenieSideExperienceSymbolData> symbolsToChange = new List<GenieSideExperienceSymbolData>();
            // Includes unflagged entries, so the displayer can lift and restore every symbol that
            // the genie data covers.
            List<GenieSideExperienceSymbolData> allSymbols = new List<GenieSideExperienceSymbolData>();

            foreach (ResultSymbolData resultSymbolData in resultSymbols)
            {
                foreach (ISideExperienceSymbolData sideExperienceData in resultSymbolData.sideExperiences)
                {
                    if (sideExperienceData.type == SideExperienceDataType.GENIE_SIDE_EXPERIENCE)
                    {
                        GenieSideExperienceSymbolData genieSideExperienceSymbolData = (GenieSideExperienceSymbolData) sideExperienceData;
                        allSymbols.Add(genieSideExperienceSymbolData);

                        if (genieSideExperienceSymbolData.IsNeedsToBeChanged)
                        {
                            symbolsToChange.Add(genieSideExperienceSymbolData);
                        }
                    }
                }
            }

            if (symbolsToChange.Count > 0)
            {
                return new GenieSideExperienceWin(spinResult.sideExperincesWins, symbolsToChange, allSymbols);
            }
            else
            {
                return null;
            }
        }
    }
}
