using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// Grid size of a machine table; reelLengths holds one count per reel, so reels may differ in
    /// height.
    /// </summary>
    public class MachineTableDimensions
    {
        public int numOfRows;
        public int numOfColumns;
        // the number of visible symbols on each reel
        public List<int> reelLengths;
    }
}
