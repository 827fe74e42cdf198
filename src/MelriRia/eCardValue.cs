/*
 * Card ranks valued in order from ACE as 1 to KING as 13, with NONE as 0.
 */
namespace MelriRia
{
    public enum eCardValue
    {
        NONE = 0,
        ACE = 1,
        TWO,
        THREE,
        FOUR,
        FIVE,
        SIX,
        SEVEN,
        EIGHT,
        NINE,
        TEN,
        JACK,
        QUEEN,
        KING = 13
    }
}
