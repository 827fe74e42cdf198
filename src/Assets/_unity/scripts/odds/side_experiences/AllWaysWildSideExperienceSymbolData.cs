namespace MelriRia
{
    // Marks a symbol of the reel the all-ways-wild experience turned wild; the reel hands it its symbol.
    public class AllWaysWildSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public Symbol Symbol { get; set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE; }
        }
    }
}
