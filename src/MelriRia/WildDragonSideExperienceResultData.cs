/*
 * Side experience result of type WILD_DRAGON_EXPERIENCE that carries only whether the wild dragon
 * experience was completed, as set at construction.
 */
namespace MelriRia
{
    public class WildDragonSideExperienceResultData : ISideExperienceResultData
    {
        public bool isExperienceCompleted;

        public WildDragonSideExperienceResultData(bool isExperienceCompleted)
        {
            this.isExperienceCompleted = isExperienceCompleted;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_DRAGON_EXPERIENCE; }
        }
    }
}
