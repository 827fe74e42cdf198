/*
 * Holds the extra pay amount of a wild multiplier side experience; its type is always
 * WILD_MULTIPLIER_EXPERIENCE.
 */
namespace MelriRia
{
    public class WildMultiplierSideExperienceResultData : ISideExperienceResultData
    {
        public long extraPay;

        public WildMultiplierSideExperienceResultData(long extraPay)
        {
            this.extraPay = extraPay;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE; }
        }
    }
}
