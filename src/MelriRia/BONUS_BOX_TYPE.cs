/*
 * Bonus box kinds; regular is the only one defined.
 */
namespace MelriRia
{
    public enum BONUS_BOX_TYPE
    {
        REGULAR
    }
}
