/*
 * Called for each result symbol shown on a reel. For symbols carrying match-any data, it draws the
 * original symbol that was turned into a wild, switches off its animation, and stores the symbol
 * and reel on that data. The constructor only stores its arguments, and the reel-stop and reset
 * hooks do nothing.
 */
using UnityEngine;

// Modifies the symbol to show which match any is active on the symbol.
namespace MelriRia
{
    public class ReelMatchAnySideExperience : ISideExperienceOnReel
    {
    
        private MachineSettings machineSettings;
        private Reel reelObject;
        private string resourceRequestTag = string.Empty;

        public ReelMatchAnySideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reelObject)
        {
            this.reelObject = reelObject;
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
        }

        /// <summary>
        /// shouldAnimate is set to true first, so a symbol without match-any data always animates.
        /// Sprites are looked up by casting the saved original identifier to OddsData.SYMBOLS, and
        /// the redraw is skipped when that identifier is 10.
        /// </summary>
        public void HandleResultSymbol(Symbol symbol, MelriRia.ResultSymbolData symbolData)
        {
            symbol.shouldAnimate = true;
            foreach (ISideExperienceSymbolData sideExperienceSymbolData in symbolData.sideExperiences)
            {
                if (sideExperienceSymbolData.type == SideExperienceDataType.MATCH_ANY_EXPERIENCE)
                {
                    MatchAnySideExperienceSymbolData matchAnySideExperienceSymbolData =
                        (MatchAnySideExperienceSymbolData) sideExperienceSymbolData;
                    int tmpSymbolIdentifier = matchAnySideExperienceSymbolData.origSymbolIdentifier;
                    System.Collections.Generic.List<string> tmpSpriteList =
                        machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS) tmpSymbolIdentifier);
                    if (tmpSymbolIdentifier != 10)
                    {
                        symbol.setSymbol(tmpSymbolIdentifier, tmpSpriteList, this.machineSettings.HEIGHT_CONFIGURATION);
                    }

                    symbol.shouldAnimate = false;
                    
                    // The on-screen symbol and its reel are kept on the data object for any later
                    // reader of that object.
                    matchAnySideExperienceSymbolData.symbol = symbol;
                    matchAnySideExperienceSymbolData.reelObject = reelObject;
                }
            }
        }

        public void OnReelMovementStop(int reelIndex)
        {

        }

        public void Reset()
        {
        }
    }
}
