/*
 * The two card colors, with RED as 0 and BLACK as 1.
 */
namespace MelriRia
{
    public enum eCardsColor
    {
        RED,
        BLACK
    }
}
