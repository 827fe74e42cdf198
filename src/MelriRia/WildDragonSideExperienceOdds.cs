/*
 * Holds the three probabilities that drive the wild dragon experience, starting from built-in
 * defaults that a JSON odds object can replace. Parse applies values only when the object's "type"
 * string equals this experience's enum name. It falls back to all defaults if any of the three
 * numbers is missing.
 */
using SmartLocalization;

namespace MelriRia
{
    public class WildDragonSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        private float defaultExperienceDisplayOdds;
        private float defaultBuildupDisplayOdds;
        private float defaultSymbolReplaceOdds;

        public float symbolReplaceOdds
        {
            get; private set;
        }

        public float BuildupDisplayOdds
        {
            get; private set;
        }

        public float ExperienceDisplayOdds
        {
            get; private set;
        }

        public WildDragonSideExperienceOdds()
        {
            setDefaultValues();
        }

        private void setDefaultValues()
        {
            // 1/800 is 0.00125. The first value is rolled per eligible spin, the buildup odds per
            // spin after calculation and the replace odds per common symbol.
            ExperienceDisplayOdds = 1.0f / 800;
            BuildupDisplayOdds = 0.0167f;
            symbolReplaceOdds = 0.55f;    
        }

        public void Parse(JSONObject jsonObject)
        {
            bool hasParsedCorrectly = true;
            // If "type" is absent or names another experience, nothing is read and the flag stays
            // true, so the current values are kept without an error.
            if(jsonObject.hasFieldOfType("type", JSONObject.Type.STRING))
            {
                // check if json object is of target type
                if(string.Equals(jsonObject.GetField("type").str,this.getOddsUniqueName()))
                {
                    
                    if(jsonObject.hasFieldOfType("symbolReplaceOdds",JSONObject.Type.NUMBER))
                    {
                        symbolReplaceOdds = jsonObject.GetField("symbolReplaceOdds").f;
                    }
                    else
                    {
                        hasParsedCorrectly = false;
                    }

                    if (jsonObject.hasFieldOfType("buildUpOdds", JSONObject.Type.NUMBER))
                    {
                        BuildupDisplayOdds = jsonObject.GetField("buildUpOdds").f;
                    }
                    else
                    {
                        hasParsedCorrectly = false;
                    }

                    if (jsonObject.hasFieldOfType("experienceOdds", JSONObject.Type.NUMBER))
                    {
                        ExperienceDisplayOdds = jsonObject.GetField("experienceOdds").f;
                    }
                    else
                    {
                        hasParsedCorrectly = false;
                    }
                }
            }
            // One missing field discards all three values, including any read successfully above.
            if(!hasParsedCorrectly)
            {
                LogManager.sharedManager.LogError("Something went wrong in the parsing. Setting default values");
                setDefaultValues();
            }

            // Snapshot of the values in force once parsing ends.
            defaultExperienceDisplayOdds = ExperienceDisplayOdds;
            defaultBuildupDisplayOdds = BuildupDisplayOdds;
            defaultSymbolReplaceOdds = symbolReplaceOdds;
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.WILD_DRAGON_EXPERIENCE.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.WILD_DRAGON_EXPERIENCE;
        }
    }
}
