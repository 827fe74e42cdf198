namespace MelriRia
{
    // Identifiers of the wild symbol: its item identifier on the reels and its symbol identifier.
    public static class SlotIdsHandler
    {
        public const string EXPANDING_WILDS = "WILD";
        /// <summary>
        /// The int value of the WILD enum member, kept as a compile-time constant.
        /// </summary>
        public const int WILD = (int)OddsData.SYMBOLS.WILD;
    }
}
