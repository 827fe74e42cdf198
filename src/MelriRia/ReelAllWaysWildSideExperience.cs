/*
 * Attaches the reel Symbol to every all-ways-wild entry on a result symbol so later steps reach
 * the drawn symbol. Reset and reel stop do nothing.
 */
namespace MelriRia {
    public class ReelAllWaysWildSideExperience : ISideExperienceOnReel {

        public ReelAllWaysWildSideExperience() {
        }
        
        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData) {
            foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
                if (sideExperienceData.type == SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE) {
                    AllWaysWildSideExperienceSymbolData allWaysWildData = (AllWaysWildSideExperienceSymbolData)sideExperienceData;
                    allWaysWildData.Symbol = symbol;
                }
            }
        }

        public void Reset() {
            /*do nothing*/
        }

        public void OnReelMovementStop(int reelIndex) {
            /* do nothing */
        }
    }
}
