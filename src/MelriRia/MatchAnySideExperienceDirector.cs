/*
 * Turns the match-any marks left on a spin's symbols into a win. getExperienceWin walks the spin's
 * result symbol list and collects every MATCH_ANY_EXPERIENCE data entry in list order. It wraps
 * them, together with the spin's side experience wins, in a MatchAnySideExperienceWin. When there
 * are no such entries it returns null, so callers must treat null as meaning no match-any win on
 * this spin.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class MatchAnySideExperienceDirector : ISideExperienceDirector
    {
        
        public IWin getExperienceWin(ISpinResult spinResult)
        {
            List<ResultSymbolData> symbolList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<MatchAnySideExperienceSymbolData> matchAnySideExperienceSymbolDataList = new List<MatchAnySideExperienceSymbolData>();
            foreach (ResultSymbolData resultSymbolData in symbolList)
            {
                foreach (ISideExperienceSymbolData sideExperienceSymbolData in resultSymbolData.sideExperiences)
                {
                    if (sideExperienceSymbolData.type == SideExperienceDataType.MATCH_ANY_EXPERIENCE)
                    {
                        MatchAnySideExperienceSymbolData matchAnySideExperienceSymbolData =
                            (MatchAnySideExperienceSymbolData) sideExperienceSymbolData;
                        matchAnySideExperienceSymbolDataList.Add(matchAnySideExperienceSymbolData);
                    }
                }
            }
            
            if (matchAnySideExperienceSymbolDataList.Count>0)
            {
                return new MatchAnySideExperienceWin(spinResult.sideExperincesWins, matchAnySideExperienceSymbolDataList);
            }
            else
            {
                return null;
            }
        }
        
    }
}
