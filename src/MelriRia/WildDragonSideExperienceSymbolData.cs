/*
 * Per-symbol payload for the wild dragon experience. It records the item name and symbol
 * identifier a cell held before becoming a wild, or the random common symbol named during buildup;
 * symbol is left unset here.
 */
namespace MelriRia
{
    public class WildDragonSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public string origItemIdentifier;

        public int origSymbolIdentifier;

        public Symbol symbol;

        public WildDragonSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier)
        {
            this.origItemIdentifier = origItemIdentifier;
            this.origSymbolIdentifier = origSymbolIdentifier;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_DRAGON_EXPERIENCE; }
        }
    }
}
