// Which side experience an ISideExperienceWin comes from; each displayer shows its own.
namespace MelriRia
{
    /// <summary>
    /// Values are implicit, 0 to 9 in declaration order. Inserting a member shifts every later
    /// value.
    /// </summary>
    public enum SIDE_WIN_TYPE
    {
        PUZZLE_EXPERIENCE,
        WILD_DRAGON_WIN,
        GENIE_WIN,
        SYMBOL_SIDE_BAR_WIN,
        COIN_RAIN_WIN,
        EXPANDED_WILDS_WIN,
        MULTIPLIER_WILDS_WIN,
        SCATTER_CHANGE_REEL_WIN,
        MATCH_ANY_WIN,
        ALL_WAYS_WILD_WIN
    }
}
