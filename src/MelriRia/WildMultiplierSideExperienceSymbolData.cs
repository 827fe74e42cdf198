/*
 * Per-symbol payload for the wild multiplier experience. It records a wild's item name and
 * identifier and whether its drawn multiplier was 2 (true) or 3 (false); the constructor leaves
 * symbol and reelObject unset.
 */
namespace MelriRia
{
    public class WildMultiplierSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public string origItemIdentifier;

        public int origSymbolIdentifier;

        public Symbol symbol;

        public Reel reelObject;

        public bool isDoubleMultiplier;

        public WildMultiplierSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, bool isDoubleMultiplier)
        {
            this.isDoubleMultiplier = isDoubleMultiplier;
            this.origItemIdentifier = origItemIdentifier;
            this.origSymbolIdentifier = origSymbolIdentifier;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE; }
        }
    }
}
