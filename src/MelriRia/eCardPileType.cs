/*
 * The kinds of card pile a card can lie in: pile, foundation or stock.
 */
namespace MelriRia
{
    public enum eCardPileType
    {
        PILE,
        FOUNDATION,
        STOCK
    }
}
