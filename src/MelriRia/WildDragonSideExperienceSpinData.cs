/*
 * Empty per-symbol payload that tags itself with the wild dragon experience type and carries no
 * data.
 */
namespace MelriRia
{
    public class WildDragonSideExperienceSpinData : ISideExperienceSymbolData
    {
        public WildDragonSideExperienceSpinData()
        {
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.WILD_DRAGON_EXPERIENCE;
            }
        }
    }
}
