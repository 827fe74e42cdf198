/*
 * Stage settings for the solitaire stage: its tag and its resource needs, which by default are one
 * prefab and nothing else. requiredPrefabs returns the field's own list, so changes made through
 * it persist. Every other getter builds a new empty list on each call.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class SolitaireStageSettings : AbstractStageSetting
    {
        public string stageTag;

        public List<string> m_RequiredPrefabs = new List<string>() { "MoreGamesScreenSolitaire" };

        public string Tag
        {
            get { return stageTag; }
        }

        public override List<string> requiredPrefabs { get { return m_RequiredPrefabs; } }

        public override List<string> requiredSounds { get { return new List<string>(); } }

        public override List<string> requiredTextAssets { get { return new List<string>(); } }

        public override List<string> extraPrefabs { get { return new List<string>(); } }

        public override List<string> requiredScenes { get { return new List<string>(); } }
    }
}
