namespace MelriRia
{
    // The reels to stop: All stands for every reel at once.
    public enum eReel
    {
        /// <summary>
        /// -1 lies outside any zero-based reel index, so it cannot clash.
        /// </summary>
        All = -1
    }
}
