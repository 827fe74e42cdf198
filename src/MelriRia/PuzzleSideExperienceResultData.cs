// Added to the result set when the last puzzle piece is found: the puzzle prize.
namespace MelriRia
{
    /// <summary>
    /// type is fixed to PUZZLE_EXPERIENCE, so consumers can switch on it and cast to this class.
    /// </summary>
    public class PuzzleSideExperienceResultData : ISideExperienceResultData
    {
        public long reward;

        public PuzzleSideExperienceResultData(long reward)
        {
            this.reward = reward;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.PUZZLE_EXPERIENCE; }
        }
    }
}
