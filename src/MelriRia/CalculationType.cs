/*
 * Ways a spin's wins are calculated: lines, ways, match any, match lines.
 */
namespace MelriRia
{
    public enum CalculationType
    {
        LINES,
        WAYS,
        MATCH_ANY,
        MATCH_LINES
    }
}
