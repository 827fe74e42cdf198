// Kind of a side experience's data; its name is also the experience's name in the server's odds.
namespace MelriRia {
    /// <summary>
    /// Renaming a member changes its name string, so it must stay in step with the server's
    /// experience names.
    /// </summary>
    public enum SideExperienceDataType {
        PUZZLE_EXPERIENCE,
        WILD_DRAGON_EXPERIENCE,
        GENIE_SIDE_EXPERIENCE,
        SYMBOL_SIDE_BAR_EXPERIENCE,
        COIN_RAIN,
        EXPANDED_WILD_EXPERIENCE,
        WILD_MULTIPLIER_EXPERIENCE,
        SCATTER_CHANGE_REEL_EXPERIENCE,
        MATCH_ANY_EXPERIENCE,
        ALL_WAYS_WILD_EXPERIENCE,
        CASCADE_MACHINE,
        BURSTING_MACHINE
    }
}
