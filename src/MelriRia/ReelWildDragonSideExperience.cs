/*
 * Rebuilds each reel symbol tagged with a wild-dragon entry from the entry's original symbol
 * identifier, then stores the symbol on the entry. Sprite names come from the machine settings'
 * sprite definitions for that identifier, and height comes from the same settings. Reset and
 * OnReelMovementStop do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class ReelWildDragonSideExperience : ISideExperienceOnReel
    {
        /*******************************************************************
        * Constructor
        */
        public ReelWildDragonSideExperience(string resourceRequestTag, MachineSettings machineSettings)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
        }

        public void OnReelMovementStop(int reelIndex)
        {
            // No action needed
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (ISideExperienceSymbolData iSideExperienceData in symbolData.sideExperiences)
            {

                if (iSideExperienceData.type == SideExperienceDataType.WILD_DRAGON_EXPERIENCE)
                {
                    WildDragonSideExperienceSymbolData wildDragonSE = (WildDragonSideExperienceSymbolData)iSideExperienceData;

                    // Unlike the expanded-wild and multiplier handlers, there is no WILD check, so
                    // the symbol is rebuilt even when the original identifier is WILD.
                    int origSymbolIdentifier = wildDragonSE.origSymbolIdentifier;
                    // The int is cast to OddsData.SYMBOLS for the lookup; a C# enum cast does not
                    // check that the value is a defined member.
                    List<string> symbolSpries = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)origSymbolIdentifier);
                    symbol.setSymbol(origSymbolIdentifier, symbolSpries, machineSettings.HEIGHT_CONFIGURATION);

                    wildDragonSE.symbol = symbol;
                }
            }
        }

        public void Reset()
        {
        }

        private string resourceRequestTag = string.Empty;
        private MachineSettings machineSettings;
    }
}
