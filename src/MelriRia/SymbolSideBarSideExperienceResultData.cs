/*
 * Wraps a SymbolSideExperienceData as a side experience result of type SYMBOL_SIDE_BAR_EXPERIENCE,
 * the type the side bar displayer checks before casting.
 */
namespace MelriRia
{
    public class SymbolSideBarSideExperienceResultData : ISideExperienceResultData
    {
        public SymbolSideExperienceData data;

        public SymbolSideBarSideExperienceResultData(SymbolSideExperienceData data)
        {
            this.data = data;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE; }
        }
    }
}
