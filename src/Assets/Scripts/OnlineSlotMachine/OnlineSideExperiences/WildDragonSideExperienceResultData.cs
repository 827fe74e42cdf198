namespace MelriRia
{
    // Added when the dragon shows: isExperienceCompleted is true for the full burn, false for a buildup pass.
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
