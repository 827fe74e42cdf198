/*
 * Jackpot kinds, numbered from REGULAR as 0 to GOLD as 3.
 */
namespace MelriRia
{
    public enum eJackpotType
    {
        REGULAR,
        BRONZE,
        SILVER,
        GOLD
    }
}
