/*
 * The four card suits, numbered 0 to 3 in declaration order.
 */
namespace MelriRia
{
    public enum eCardsSuit
    {
        HEARTS,
        DIAMONDS,
        SPADES,
        CLOBS
    }
}
