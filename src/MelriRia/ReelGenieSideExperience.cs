/*
 * Restores reel symbols to their original identity when their genie data asks for it. It also
 * hands each symbol object back to that data. HandleResultSymbol acts only on
 * GENIE_SIDE_EXPERIENCE entries, and it takes sprite names and height from the machine settings
 * given at construction.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class ReelGenieSideExperience : ISideExperienceOnReel
    {
        /*******************************************************************
        * Constructor
        */
        public ReelGenieSideExperience(string resourceRequestTag, MachineSettings machineSettings)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
        }

        /*******************************************************************
        * ISideExperienceOnReel
        */
        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // A symbol may carry several side-experience entries, and every genie-typed entry
            // among them is processed in turn.
            foreach (ISideExperienceSymbolData iSideExperienceData in symbolData.sideExperiences)
            {
                if (iSideExperienceData.type == SideExperienceDataType.GENIE_SIDE_EXPERIENCE)
                {
                    // The cast depends on the type tag: an entry tagged as genie but of another
                    // class would throw InvalidCastException here.
                    GenieSideExperienceSymbolData genieSymbolData = (GenieSideExperienceSymbolData)iSideExperienceData;
                    if (genieSymbolData.IsNeedsToBeChanged)
                    {
                        int newSymbolIdentifier = genieSymbolData.OrigSymbolIdentifier;
                        List<string> symbolSpries = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)newSymbolIdentifier);
                        symbol.setSymbol(newSymbolIdentifier, symbolSpries, this.machineSettings.HEIGHT_CONFIGURATION);
                    }

                    // The symbol is stored even when it was not changed, so the data always points
                    // at the reel symbol that displays it.
                    genieSymbolData.Symbol = symbol;
                }
            }
        }

        public void Reset()
        {
        }

        public void OnReelMovementStop(int reelIndex)
        {
            // No action needed
        }

        private string resourceRequestTag;
        private MachineSettings machineSettings;
    }
}
