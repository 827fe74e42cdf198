/*
 * Picks the animation component for a symbol: a multi-cell symbol gets the split animation, a
 * symbol whose identifier has a sprite animation gets that, and any other symbol gets null.
 * hasSymbolAnimation repeats the same test without adding components, so both methods must be
 * changed together.
 */
using UnityEngine;

namespace MelriRia
{
    public class AnimatedSymbolFactory
    {
        public static IAnimatedSymbol addAnimatedSymbolToObject(GameObject symbolObject, SymbolDimensions symbolDimension, MachineSettings machineSettings)
        {
            // Both width and height must exceed 1; a 1×3 column falls through to the
            // sprite-animation check.
            if (symbolDimension.width > 1 && symbolDimension.height > 1)
            {
                return symbolObject.AddComponent<AnimatedHugeSymbol>();
            }

            bool hasAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(symbolDimension.symbolIdentifier);
            if (hasAnimation)
            {
                return symbolObject.AddComponent<AnimatedSymbolWithSpriteAnimation>();
            }

            return null;
        }

        public static bool hasSymbolAnimation(SymbolDimensions symbolDimension, MachineSettings machineSettings)
        {
            if (symbolDimension.width > 1 && symbolDimension.height > 1)
            {
                return true;
            }

            bool hasAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(symbolDimension.symbolIdentifier);
            if (hasAnimation)
            {
                return true;
            }

            return false;
        }
    }
}
