namespace MelriRia
{
    /// <summary>
    /// Holds only the entry name shared by the odds parsing code.
    /// </summary>
    public static class OddsParsingDriver
    {
        // the entry naming the side experience whose odds follow (see ISideExperienceOdds.getOddsUniqueName)
        public const string UNIQUENAME_ENTRY = "experienceName";
    }
}
