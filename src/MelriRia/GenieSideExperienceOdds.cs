/*
 * Holds the genie's tuning values: the chance per check, the cooldown in spins, and the range of
 * symbols to turn wild. Display odds and cooldown are kept twice: live values read by
 * GenieSideExperience, and originals so a debug override can be undone. The min and max counts are
 * kept once. Parse loads new originals from the matching JSON entry, falls back to built-in
 * defaults when any key is missing, and then copies the originals into the live values.
 */
namespace MelriRia
{
    internal class GenieSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        private const string MIN_NUM_OF_WILDS_TO_CHANGE = "minNumOfWildsToChange";
        private const string MAX_NUM_OF_WILDS_TO_CHANGE = "maxNumOfWildsToChange";

        private const string EXPERIENCE_DISPLAY_ODDS = "ExperienceDisplayOdds";
        private const string SPIN_COOL_DOWN = "spinCoolDown";

        private float mExperienceDisplayOdds;
        private int mSpinCoolDown;

        /// <summary>
        /// Backups of the live odds and cooldown. Parse writes here, SetOddsToDebug saves into
        /// them, and ResetOddsToOriginal restores from them.
        /// </summary>
        private float mExperienceDisplayOddsOriginal;
        private int mSpinCoolDownOriginal;

        private int mMinNumOfWildToChange;
        private int mMaxNumOfWildToChange;

        public GenieSideExperienceOdds()
        {
            // Defaults make the object usable before any Parse call.
            setDefaultValues();
            mExperienceDisplayOddsOriginal = mExperienceDisplayOdds;
            mSpinCoolDownOriginal = mSpinCoolDown;
        }

        public int minNumOfWildsToChange
        {
            get { return mMinNumOfWildToChange; }
            set { mMinNumOfWildToChange = value; }
        }

        public int maxNumOfWildsToChange
        {
            get { return mMaxNumOfWildToChange; }
        }

        public float ExperienceDisplayOdds
        {
            get { return mExperienceDisplayOdds; }
            set { mExperienceDisplayOdds = value; }
        }

        public int spinsCoolDown
        {
            get { return mSpinCoolDown; }
            set { mSpinCoolDown = value; }
        }

        public void Parse(JSONObject jsonObject)
        {
            bool hasValidValues = true;
            // An entry without this string name, or with a different name, is skipped while
            // hasValidValues stays true, so the current originals are simply re-applied below.
            if (jsonObject.hasFieldOfType(OddsData.KEY_UNIQUE_NAME, JSONObject.Type.STRING))
            {
                if (string.Equals(jsonObject.GetField(OddsData.KEY_UNIQUE_NAME).str, getOddsUniqueName()))
                {
                    if (jsonObject.hasFieldOfType(SPIN_COOL_DOWN, JSONObject.Type.NUMBER))
                    {
                        // JSON numbers arrive as floats and the cast truncates them, so 64.9
                        // becomes 64.
                        mSpinCoolDownOriginal = (int)jsonObject.GetField(SPIN_COOL_DOWN).f;
                    }
                    else
                    {
                        hasValidValues = false;
                    }

                    if (jsonObject.hasFieldOfType(EXPERIENCE_DISPLAY_ODDS, JSONObject.Type.NUMBER))
                    {
                        mExperienceDisplayOddsOriginal = jsonObject.GetField(EXPERIENCE_DISPLAY_ODDS).f;
                    }
                    else
                    {
                        hasValidValues = false;
                    }

                    if (jsonObject.hasFieldOfType(MIN_NUM_OF_WILDS_TO_CHANGE, JSONObject.Type.NUMBER))
                    {
                        mMinNumOfWildToChange = (int) jsonObject.GetField(MIN_NUM_OF_WILDS_TO_CHANGE).f;
                    }
                    else
                    {
                        hasValidValues = false;
                    }

                    if (jsonObject.hasFieldOfType(MAX_NUM_OF_WILDS_TO_CHANGE, JSONObject.Type.NUMBER))
                    {
                        mMaxNumOfWildToChange = (int) jsonObject.GetField(MAX_NUM_OF_WILDS_TO_CHANGE).f;
                    }
                    else
                    {
                        hasValidValues = false;
                    }
                }
            }

            // One missing key resets all four values to defaults, including any that were read
            // successfully.
            if (!hasValidValues)
            {
                LogManager.sharedManager.LogError("GenieSideExperienceOdds::Parse --> some of the params is missing! Setting GeniieSideExperience to default values!");
                setDefaultValues();
                mExperienceDisplayOddsOriginal = mExperienceDisplayOdds;
                mSpinCoolDownOriginal = mSpinCoolDown;
            }

            // Always runs, so a parse also cancels any active debug override.
            mExperienceDisplayOdds = mExperienceDisplayOddsOriginal;
            mSpinCoolDown = mSpinCoolDownOriginal;
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.GENIE_SIDE_EXPERIENCE.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.GENIE_SIDE_EXPERIENCE;
        }

        /// <summary>
        /// Saves the live values, then forces 0.8 odds and a 1-spin cooldown. A second call before
        /// ResetOddsToOriginal would save 0.8 and 1 as the originals.
        /// </summary>
        public void SetOddsToDebug()
        {
            mExperienceDisplayOddsOriginal = mExperienceDisplayOdds;
            mSpinCoolDownOriginal = mSpinCoolDown;

            mExperienceDisplayOdds = 0.8f;
            mSpinCoolDown = 1;
        }
        public void ResetOddsToOriginal()
        {
            mSpinCoolDown = mSpinCoolDownOriginal;
            mExperienceDisplayOdds = mExperienceDisplayOddsOriginal;
        }

        private void setDefaultValues()
        {
            // 0.00769 is compared with a uniform roll in [0, 1]. With a cooldown of 65, the 65th
            // call after a transformation is the first one eligible.
            mExperienceDisplayOdds = 0.00769f;
            mSpinCoolDown = 65;
            mMinNumOfWildToChange = 4;
            mMaxNumOfWildToChange = 6;
        }
    }
}
