/*
 * Names moments for symbol animation: a win, spins stopping, a winning line drawing.
 */
namespace MelriRia
{
    public enum SymbolAnimationEvents
    {
        WIN,
        ON_SPINS_STOP,
        ON_WINNING_LINE_DRAWING
    }
}
