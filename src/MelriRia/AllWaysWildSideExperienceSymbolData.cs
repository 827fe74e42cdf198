/*
 * Side-experience data tagging a single symbol as part of the all-ways-wild experience.
 */
namespace MelriRia
{
	public class AllWaysWildSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public Symbol Symbol { get; set; }

		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE; }
		}
	}
}
