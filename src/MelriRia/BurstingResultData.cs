using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Result of a bursting side experience. It stores the given lists as they are.
    /// </summary>
    public class BurstingResultData : ISideExperienceResultData
    {
        // every cell that bursts: the main explosions and their neighbours
        public List<Vector2> symbolsToCascade { get; private set; }
        // the cells chosen as centres of the explosions
        public List<Vector2> mainExplosions { get; private set; }

        public BurstingResultData(List<Vector2> burstedCells, List<Vector2> mainExplosions)
        {
            symbolsToCascade = burstedCells;
            this.mainExplosions = mainExplosions;
        }

        /// <summary>
        /// Always BURSTING_MACHINE, so consumers can tell this data apart by type.
        /// </summary>
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.BURSTING_MACHINE; }
        }
    }
}
