/*
 * A solitaire pile: checks whether a move is legal, attaches and detaches cards, exposes its top
 * card and type, and positions card views.
 */
namespace MelriRia
{
    public interface ICardPile
    {
        bool IsLegalMove(SolitaireCard i_Card);
        SolitaireCard GetTopCard();
        SolitaireCard DetachCardFromPile(SolitaireCard i_Card);
        void AttachCardToPile(SolitaireCard i_Card);
        void SetCardPosition(SolitaireCardGUI solitaireCardGUI, bool isTween = false);
        eCardPileType GetPileType();
    }
}
