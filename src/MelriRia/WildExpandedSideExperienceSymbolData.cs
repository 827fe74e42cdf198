/*
 * Per-symbol payload tagged with the expanded wild experience type. It holds an original item name
 * and symbol identifier plus the middle flag and column passed in by its creator; the symbol field
 * is left unset by the constructor.
 */
namespace MelriRia
{
    public class WildExpandedSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public string origItemIdentifier;

        public int origSymbolIdentifier;

        public bool isInTheMiddle;

        public Symbol symbol;

        public int column;

        public WildExpandedSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, bool isInTheMiddle, int column)
        {
            this.origItemIdentifier = origItemIdentifier;
            this.origSymbolIdentifier = origSymbolIdentifier;
            this.isInTheMiddle = isInTheMiddle;
            this.column = column;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.EXPANDED_WILD_EXPERIENCE; }
        }
    }
}
