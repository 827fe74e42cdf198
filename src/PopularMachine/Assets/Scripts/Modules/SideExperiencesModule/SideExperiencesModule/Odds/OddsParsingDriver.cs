namespace MelriRia
{
    // Entries of the odds server's side experience list.
    public static class OddsParsingDriver
    {
        // the entry naming the side experience whose odds follow (see ISideExperienceOdds.getOddsUniqueName)
        public const string UNIQUENAME_ENTRY = "experienceName";
    }
}
