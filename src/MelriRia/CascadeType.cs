/*
 * Cascade styles: burning, bursting, match any and match any match last.
 */
namespace MelriRia
{
    public enum CascadeType
    {
        BURNING,
        BURSTING,
        MATCH_ANY,
        MATCH_ANY_MATCH_LAST
    }
}
