/*
 * Handles wild-multiplier entries in the same way the expanded-wild handler treats its own. In
 * addition, each entry receives the Reel this instance was built with. HandleResultSymbol marks
 * the symbol as animating. For each multiplier entry it restores the original symbol unless that
 * is WILD, disables animation, and stores both symbol and reel on the entry. Reset finds the
 * scene's WildMultiplierAnimationController and resets its animations; nothing happens when a reel
 * stops.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class ReelWildMultiplierSideExperience : ISideExperienceOnReel
    {
        /*******************************************************************
        * Constructor
        */
        public ReelWildMultiplierSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reelObject)
        {
            // The reel is fixed at construction and copied onto every multiplier entry this
            // instance handles.
            this.reelObject = reelObject;
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // All handled symbols start as animating; only those carrying a multiplier entry are
            // switched off below.
            symbol.shouldAnimate = true;
            foreach (ISideExperienceSymbolData iSideExperienceData in symbolData.sideExperiences)
            {

                if (iSideExperienceData.type == SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE)
                {
                    WildMultiplierSideExperienceSymbolData wildMultiplierSE = (WildMultiplierSideExperienceSymbolData)iSideExperienceData;

                    int origSymbolIdentifier = wildMultiplierSE.origSymbolIdentifier;
                    List<string> symbolSpries = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)origSymbolIdentifier);

                    // Don't update the sprite of the wild, in case someone peek into the wild.
                    if (origSymbolIdentifier != (int)OddsData.SYMBOLS.WILD)
                    {
                        symbol.setSymbol(origSymbolIdentifier, symbolSpries, machineSettings.HEIGHT_CONFIGURATION);
                    }
                    symbol.shouldAnimate = false;
                    wildMultiplierSE.symbol = symbol;
                    // Giving the entry the reel lets code holding only the entry reach the reel
                    // the symbol sits on.
                    wildMultiplierSE.reelObject = reelObject;
                }
            }
        }

        public void OnReelMovementStop(int reelIndex)
        {
            // No action needed
        }

        public void Reset()
        {
            // FindObjectOfType returns null when no controller is in the scene, in which case
            // Reset has no effect.
            WildMultiplierAnimationController wildAnimatingController = GameObject.FindObjectOfType<WildMultiplierAnimationController>();
            if (wildAnimatingController != null)
            {
                wildAnimatingController.resetAnimations();
            }
        }

        private string resourceRequestTag = string.Empty;
        private MachineSettings machineSettings;
        private Reel reelObject;
    }
}
