/*
 * Cascade-machine side-experience data: the list of cell positions whose symbols cascade, set once
 * at construction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class CascadeSideExperienceData : ISideExperienceResultData
    {
        public List<Vector2> symbolsToCascade { get; private set; }

        public CascadeSideExperienceData(List<Vector2> symbolsToCascade)
        {
            this.symbolsToCascade = symbolsToCascade;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.CASCADE_MACHINE; }
        }
    }
}
