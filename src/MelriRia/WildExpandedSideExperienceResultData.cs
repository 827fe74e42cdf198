namespace MelriRia
{
    // Marks a result set the expanded wild experience went through.
    public class WildExpandedSideExperienceResultData : ISideExperienceResultData
    {
        /// <summary>
        /// Type tag only; this class carries no pay or symbol data.
        /// </summary>
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.EXPANDED_WILD_EXPERIENCE; }
        }
    }
}
