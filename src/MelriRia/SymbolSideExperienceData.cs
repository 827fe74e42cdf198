/*
 * Plain state of the symbol side bar: the reward gathered so far, fill progress, symbols collected
 * against the number needed, the symbol being collected, and the count and symbol for the next
 * target.
 */
namespace MelriRia
{
    public class SymbolSideExperienceData
    {
        public long currentReward;
        public float progress;
        public int numberOfSymbolsCollected;
        public int numberOfSymbolsToCollect;
        public int nextNumberOfSymbolsToCollect;
        public string symbolToCollect;
        public string nextSymbolToCollect;

        public SymbolSideExperienceData(long currentReward, float progress, int numberOfSymbolsCollected, int numberOfSymbolsToCollect, int nextNumberOfSymbolsToCollect, string symbolToCollect, string nextSymbolToCollect)
        {
            this.currentReward = currentReward;
            this.progress = progress;
            this.numberOfSymbolsCollected = numberOfSymbolsCollected;
            this.numberOfSymbolsToCollect = numberOfSymbolsToCollect;
            this.nextNumberOfSymbolsToCollect = nextNumberOfSymbolsToCollect;
            this.symbolToCollect = symbolToCollect;
            this.nextSymbolToCollect = nextSymbolToCollect;
        }

        /// <summary>
        /// True once progress reaches 1: 0.99 is incomplete, while 1.0 or more is complete and
        /// makes the side bar win pay currentReward.
        /// </summary>
        public bool isComplete
        {
            get { return progress >= 1f; }
        }
    }
}
