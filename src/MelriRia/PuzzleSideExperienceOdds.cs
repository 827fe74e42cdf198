/*
 * Holds the puzzle's piece chance and pool reward factor, which start at 10 and 0.1. Parse may
 * overwrite them from an odds JSON object whose unique name matches PUZZLE_EXPERIENCE. Both
 * entries must be JSON numbers, and if either is missing or has the wrong type, both return to the
 * hardcoded values. The values in effect are then copied into the default fields.
 */
using UnityEngine;

namespace MelriRia
{
    public class PuzzleSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        private int defaultChanceToGetPiece;
        private float defaultTotalBetModifier;

        public int chanceToGetPiece { get; private set; }
        public float totalBetModifier { get; private set; }
        
        public PuzzleSideExperienceOdds()
        {
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            chanceToGetPiece = 10;
            totalBetModifier = 0.1f;
        }

        public void Parse(JSONObject jsonObject)
        {
            bool shouldResetToDefaults = false;

            if (jsonObject.hasFieldOfType(OddsParsingDriver.UNIQUENAME_ENTRY, JSONObject.Type.STRING))
            {
                if (string.Equals(jsonObject.GetField(OddsParsingDriver.UNIQUENAME_ENTRY).str,
                    getOddsUniqueName()))
                {
                    if (jsonObject.hasFieldOfType(Constants.CHANCE_TO_GET_PIECE, JSONObject.Type.NUMBER))
                    {
                        // The chance is the JSON number truncated to int. PuzzleSideExperience
                        // uses it as the exclusive upper bound of its lucky draw, so 4 means about
                        // one spin in four.
                        this.chanceToGetPiece = (int)jsonObject.GetField(Constants.CHANCE_TO_GET_PIECE).n;
                    }
                    else
                    {
                        shouldResetToDefaults = true;
                    }

                    if (jsonObject.hasFieldOfType(Constants.TOTALBET_MODIFIER_ENTRY, JSONObject.Type.NUMBER))
                    {
                        this.totalBetModifier = jsonObject.GetField(Constants.TOTALBET_MODIFIER_ENTRY).f;
                    }
                    else
                    {
                        shouldResetToDefaults = true;
                    }
                }
            }

            if (shouldResetToDefaults)
            {
                LogManager.sharedManager.LogError("OddsConfiguration provided without config for PuzzleSideExperienceOdds, or wrong format. Using hardcoded values.");
                SetDefaultValues();
            }

            this.defaultChanceToGetPiece = chanceToGetPiece;
            this.defaultTotalBetModifier = totalBetModifier;
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.PUZZLE_EXPERIENCE.ToString();
        }
        
        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.PUZZLE_EXPERIENCE;
        }
    }
}
