/*
 * Handles reels whose symbols change during free spins. A symbol carrying scatter-change-reel data
 * is redrawn as its target symbol, and the data keeps a reference to it. On any reel stop the
 * scene's animation controller removes its wild symbols, and Reset resets that controller's
 * animations.
 */
namespace MelriRia {
	public class ReelConstReelChangeSideExperience : ISideExperienceOnReel {
		
		private string resourceRequestTag = string.Empty;
		private MachineSettings machineSettings;
		
		public ReelConstReelChangeSideExperience(string resourceRequestTag, MachineSettings machineSettings) {
			this.resourceRequestTag = resourceRequestTag;
			this.machineSettings = machineSettings;
			
		}

		/// <summary>
		/// The same cleanup runs whichever reel stopped, and nothing happens when no controller is
		/// in the scene.
		/// </summary>
		public void OnReelMovementStop(int reelIndex) {
            ConstReelsChangedSideExperienceAnimationController otherAnimation =
                UnityEngine.Object.FindObjectOfType<ConstReelsChangedSideExperienceAnimationController>();
            if (otherAnimation != null) {
                otherAnimation.destroyWildSymbols();
            }
		}
		
		public void HandleResultSymbol( Symbol symbol, ResultSymbolData symbolData ) {
    		foreach ( ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences ) {
                if (sideExperienceData.type == SideExperienceDataType.SCATTER_CHANGE_REEL_EXPERIENCE) {
                    ConstReelsChangedDuringFreeSpinsSymbolData constReelSymbolData = (ConstReelsChangedDuringFreeSpinsSymbolData)sideExperienceData;
                    // Sprite names are looked up for every target, but identifier 10 leaves the
                    // symbol as drawn. For example 4 redraws it with symbol 4's sprites at the
                    // machine's height configuration.
                    int result = constReelSymbolData.resultSymbolData.symbolIdentifier;
					var spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)result); 
                    if (result != 10) {
                        symbol.setSymbol(result, spriteNames, machineSettings.HEIGHT_CONFIGURATION);
                    }
                    // The reference is stored whether or not the symbol was redrawn, so the data
                    // always points at the reel's symbol.
                    constReelSymbolData.symbol = symbol;
                }
			}
		}

		public void Reset() {
            ConstReelsChangedSideExperienceAnimationController animation =
                UnityEngine.Object.FindObjectOfType<ConstReelsChangedSideExperienceAnimationController>();
            if (animation != null) {
                animation.resetAnimations();
            }
		}
	}
}
