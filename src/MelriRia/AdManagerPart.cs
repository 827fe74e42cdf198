/*
 * Placement names for ads shown on level-up and when coins run out.
 */
namespace MelriRia
{
    public partial class AdManager
    {
        public static readonly string LEVEL_UP_PLACEMENT = "level_up";
        public static readonly string NO_MORE_COINS_PLACEMENT = "no_more_coins";
    }
}
