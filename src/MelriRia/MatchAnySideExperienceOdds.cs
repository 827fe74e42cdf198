/*
 * Holds the tuning values that MatchAnySideExperience reads on every spin, in three groups. The
 * live fields are the ones the experience uses. The default fields are filled by
 * MatchAnySideExperience's constructor from the machine's side experience configuration. The
 * private initial fields keep a snapshot of the live values taken after each Parse. Parse
 * overwrites the live values from an odds JSON object addressed to this experience, and
 * SetDefaultValues copies the default group into the live group.
 */
using UnityEngine;

namespace MelriRia
{
    public class MatchAnySideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        public float forceLoseOdds;
		public float wildExperienceOdds;
		public float genieExperienceOdds;
        public int genieExperienceSpinCooldown;
        public bool shouldWildExperienceBeActive;
        public int[] regularWildTransformationWeights;
        
        public float defaultForceLoseOdds;
		public float defaultWildExperienceOdds;
		public float defaultGenieExperienceOdds;
        public int defaultGenieExperienceSpinCooldown;
        public bool defaultShouldWildExperienceBeActive;
        public int[] defaultRegularWildTranformationWeights;

        //Default odds before debug changes.
		private float initialForceLoseOdds;
		private float initialWildExperienceOdds;
		private float initialGenieExperienceOdds;
		private int initialGenieExperienceSpinCooldown;
		private bool initialShouldWildExperienceBeActive;
		private int[] initialRegularWildTransformationWeights;

        private bool firstParse = true;
        /// <summary>
        /// This runs before MatchAnySideExperience assigns the default fields, so the live fields
        /// start at 0, false and null. They stay that way until Parse either sets them or falls
        /// back to the defaults.
        /// </summary>
        public MatchAnySideExperienceOdds()
        {
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            this.forceLoseOdds = defaultForceLoseOdds;
            this.wildExperienceOdds = defaultWildExperienceOdds;
            this.genieExperienceOdds = defaultGenieExperienceOdds;
            this.genieExperienceSpinCooldown = defaultGenieExperienceSpinCooldown;
            this.shouldWildExperienceBeActive = defaultShouldWildExperienceBeActive;
            // The live weights array is the default array itself, not a copy.
            this.regularWildTransformationWeights = defaultRegularWildTranformationWeights;
        }

        /// <summary>
        /// Values are read only when the unique-name entry is a string equal to getOddsUniqueName.
        /// Otherwise the live values stay as they are and are still snapshotted. Each of the six
        /// entries must be present with the right JSON type. If any one is missing or has the wrong
        /// type, all six fall back to defaults at the end, including those already parsed.
        /// </summary>
        public void Parse(JSONObject jsonObject)
        {
            bool shouldResetToDefaults = false;

            if (jsonObject.hasFieldOfType(OddsParsingDriver.UNIQUENAME_ENTRY, JSONObject.Type.STRING))
            {
                if (string.Equals(jsonObject.GetField(OddsParsingDriver.UNIQUENAME_ENTRY).str,
                    getOddsUniqueName()))
                {
                    if (jsonObject.hasFieldOfType(Constants.FORCE_LOSE_ODDS_ENTRY, JSONObject.Type.NUMBER))
                    {
                        this.forceLoseOdds = jsonObject.GetField(Constants.FORCE_LOSE_ODDS_ENTRY).f;
                    }
                    else
                    {
                        shouldResetToDefaults = true;
                    }

                    if (jsonObject.hasFieldOfType(Constants.WILD_EXPERIENCE_ODDS_ENTRY, JSONObject.Type.NUMBER))
                    {
                        this.wildExperienceOdds = jsonObject.GetField(Constants.WILD_EXPERIENCE_ODDS_ENTRY).f;
                    }
                    else
                    {
                        shouldResetToDefaults = true;
                    }
                    if (jsonObject.hasFieldOfType(Constants.SHOULD_WILD_EXPERIENCE_BE_ACTIVE_ENTRY, JSONObject.Type.BOOL))
                    {
                        this.shouldWildExperienceBeActive = jsonObject.GetField(Constants.SHOULD_WILD_EXPERIENCE_BE_ACTIVE_ENTRY).b;
                    }
                    else
                    {
                        shouldResetToDefaults = true;
                    }
                    if (jsonObject.hasFieldOfType(Constants.REGULAR_WILD_TRANSFORMATION_WEIGHTS_ENTRY, JSONObject.Type.ARRAY))
                    {
                        JSONObject odds = jsonObject.GetField(Constants.REGULAR_WILD_TRANSFORMATION_WEIGHTS_ENTRY);
                        // The weight array must hold exactly 6 numbers, one for each entry of
                        // possibleWildTransforms in MatchAnySideExperience. Any other count
                        // triggers the fallback.
                        if(odds.Count != 6)
                        {
                            shouldResetToDefaults = true;
                        }
                        else
                        {
                            this.regularWildTransformationWeights = new int[6];
                            for (int i = 0; i < 6; i++)
                            {
                                // Weights are read as floats and truncated toward zero, so 2.9
                                // becomes 2.
                                this.regularWildTransformationWeights[i] = (int)odds[i].f;
                            }
                        }

                    }
                    else
                    {
                        shouldResetToDefaults = true;
                    }

                    if (jsonObject.hasFieldOfType(Constants.GENIE_EXPERIENCE_ODDS_ENTRY, JSONObject.Type.NUMBER))
                    {
                        this.genieExperienceOdds = jsonObject.GetField(Constants.GENIE_EXPERIENCE_ODDS_ENTRY).f;
                    }
                    else
                    {
                        shouldResetToDefaults = true;
                    }
                    if (jsonObject.hasFieldOfType(Constants.GENIE_EXPERIENCE_SPIN_COOLDOWN_ENTRY, JSONObject.Type.NUMBER))
                    {
                        // The cooldown is truncated the same way, so 3.7 spins becomes 3.
                        this.genieExperienceSpinCooldown = (int) jsonObject.GetField(Constants.GENIE_EXPERIENCE_SPIN_COOLDOWN_ENTRY).f;
                    }
                    else
                    {
                        shouldResetToDefaults = true;
                    }


                }
            }

            if (shouldResetToDefaults)
            {
                LogManager.sharedManager.LogError("OddsConfiguration provided without config for MatchAnySideExperienceOdds, or wrong format. Using hardcoded values.");
                SetDefaultValues();
            }
			
			// The snapshot is taken after any fallback, so it records the values actually in
			// effect. The weights entry shares the live array rather than copying it.
			initialForceLoseOdds = forceLoseOdds;
			initialWildExperienceOdds = wildExperienceOdds;
			initialGenieExperienceOdds = genieExperienceOdds;
			initialGenieExperienceSpinCooldown = genieExperienceSpinCooldown;
			initialShouldWildExperienceBeActive = shouldWildExperienceBeActive;
			initialRegularWildTransformationWeights = regularWildTransformationWeights;
        }

        /// <summary>
        /// Parse compares the JSON unique name against this exact text, with ordinal and
        /// case-sensitive string equality.
        /// </summary>
        public string getOddsUniqueName()
        {
            return SideExperienceDataType.MATCH_ANY_EXPERIENCE.ToString();
        }
        
        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.MATCH_ANY_EXPERIENCE;
        }
    
    }
}
