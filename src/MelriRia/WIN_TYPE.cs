/*
 * Kinds of win; SIDE_EXPERIENCE wins also report a side win type.
 */
namespace MelriRia
{
    public enum WIN_TYPE
    {
        LINE,
        SCATTER,
        BONUS,
        JACKPOT,
        MYSTERY_BOX,
        BIG_WIN,
        LEVEL_UP,
        FLYING_SACK,
        SIDE_EXPERIENCE
    }
}
