/*
 * Records one solitaire move for undo: the card, the pile it left and the pile it joined, all
 * fixed at construction. FlipedCard is the only settable part and stays null unless whoever makes
 * the move sets it, to name the card this move uncovered.
 */
namespace MelriRia
{
    public class SolitaireMove
    {
        private SolitaireCard m_SolitaireCard;
        private ICardPile m_FromPile;
        private ICardPile m_ToPile;
        private SolitaireCard m_FlipedCard;

        public SolitaireMove(SolitaireCard i_SolitaireCard, ICardPile i_FromPile, ICardPile i_ToPile)
        {
            m_SolitaireCard = i_SolitaireCard;
            m_FromPile = i_FromPile;
            m_ToPile = i_ToPile;
        }

        public SolitaireCard SolitaireCard
        {
            get { return m_SolitaireCard; }
        }

        public ICardPile FromPile
        {
            get { return m_FromPile; }
        }

        public ICardPile ToPile
        {
            get { return m_ToPile; }
        }

        // The card that was turned face up by this move (undo turns it back)
        public SolitaireCard FlipedCard
        {
            get { return m_FlipedCard; }
            set { m_FlipedCard = value; }
        }
    }
}
