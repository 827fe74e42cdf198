/*
 * Prepares reel symbols for the expanded-wild feature and clears its animations.
 * HandleResultSymbol marks the symbol as animating. Then, for each expanded-wild entry, it
 * restores the symbol's original identity unless that identity is WILD, turns animation off and
 * stores the symbol on the entry. When a reel stops, and on Reset, it finds the scene's
 * WildExpandedAnimationController and asks it to destroy that reel's expanded wilds or reset its
 * animations. With no controller present, both calls do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class ReelWildExpandedSideExperience : ISideExperienceOnReel
    {
        /*******************************************************************
        * Constructor
        */
        public ReelWildExpandedSideExperience(string resourceRequestTag, MachineSettings machineSettings)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
        }
        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // Every handled symbol starts as animating; only symbols with an expanded-wild entry
            // are switched off in the loop.
            symbol.shouldAnimate = true;
            foreach (ISideExperienceSymbolData iSideExperienceData in symbolData.sideExperiences)
            {

                if (iSideExperienceData.type == SideExperienceDataType.EXPANDED_WILD_EXPERIENCE)
                {
                    WildExpandedSideExperienceSymbolData wildExpandedSideExperienceData = (WildExpandedSideExperienceSymbolData)iSideExperienceData;

                    int origSymbolIdentifier = wildExpandedSideExperienceData.origSymbolIdentifier;
                    List<string> symbolSpries = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)origSymbolIdentifier);

                    // Don't update the sprite of the wild, in case someone peek into the wild.
                    if (origSymbolIdentifier != (int)OddsData.SYMBOLS.WILD)
                    {
                        symbol.setSymbol(origSymbolIdentifier, symbolSpries, machineSettings.HEIGHT_CONFIGURATION);
                    }
                    // Animation is turned off for a tagged symbol even when its sprite was left
                    // unchanged because it is WILD.
                    symbol.shouldAnimate = false;
                    wildExpandedSideExperienceData.symbol = symbol;
                }
            }
        }

        public void OnReelMovementStop(int reelIndex)
        {
            // FindObjectOfType searches the scene on each call and returns an active controller or
            // null.
            WildExpandedAnimationController wildAnimatingController = GameObject.FindObjectOfType<WildExpandedAnimationController>();
            if (wildAnimatingController != null)
            {
                // The stopped reel's index is passed through, so only that reel's expanded wild
                // symbols are targeted.
                wildAnimatingController.destroyExpandedWildSymbols(reelIndex);
            }
        }

        public void Reset()
        {
            WildExpandedAnimationController wildAnimatingController = GameObject.FindObjectOfType<WildExpandedAnimationController>();
            if (wildAnimatingController != null)
            {
                wildAnimatingController.resetAnimations();
            }
        }

        private string resourceRequestTag = string.Empty;
        private MachineSettings machineSettings;
    }
}
