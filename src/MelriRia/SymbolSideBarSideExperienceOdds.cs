/*
 * Holds the side-bar experience's goal and bet modifier, which default to 750 and 0.01. Parse may
 * replace them from an odds JSON object whose unique name matches SYMBOL_SIDE_BAR_EXPERIENCE. Both
 * entries must be JSON numbers, and the goal is truncated to int. If either is missing or has the
 * wrong type, both revert to the hardcoded values.
 */
using UnityEngine;

namespace MelriRia
{
    public class SymbolSideBarSideExperienceOdds: ISideExperienceOdds, ISideExperienceOddsDebug
    {
        private float defaultTotalBetModifier;
        
        public int goal { get; private set; }
        public float totalBetModifier { get; private set; }


		public SymbolSideBarSideExperienceOdds()
		{
			SetDefaultValues();
		}

		private void SetDefaultValues()
		{
			goal = 750;
			totalBetModifier = 0.01f;
		}

		public void Parse(JSONObject jsonObject)
		{
			bool shouldResetToDefaults = false;

			if (jsonObject.hasFieldOfType(OddsParsingDriver.UNIQUENAME_ENTRY, JSONObject.Type.STRING))
			{
				if (string.Equals(jsonObject.GetField(OddsParsingDriver.UNIQUENAME_ENTRY).str,
					getOddsUniqueName()))
				{
					if (jsonObject.hasFieldOfType(Constants.GOAL, JSONObject.Type.NUMBER))
					{
						this.goal = (int)jsonObject.GetField(Constants.GOAL).n;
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

			// Only the bet modifier in effect after parsing is copied into its default field.
			this.defaultTotalBetModifier = totalBetModifier;
		}
	
		public string getOddsUniqueName()
		{
			return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE.ToString();
		}
        
		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;
		}
    }
}
