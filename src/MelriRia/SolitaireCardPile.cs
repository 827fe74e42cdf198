/*
 * Tableau pile model: cards are kept in insertion order with the last element on top. A non-empty
 * pile accepts a card one value lower and of the other color. An empty pile accepts only a card
 * whose value is 13. For example, a red 8 on top accepts a black 7.
 */
using System.Collections;

namespace MelriRia
{
    public class SolitaireCardPile
    {
        private SolitaireCard m_topCard;
        private SolitaireCard m_bottomCard;
        private ArrayList m_pileArrayList;

        public SolitaireCardPile()
        {
            m_pileArrayList = new ArrayList();
        }

        public bool IsLegalMove(SolitaireCard i_Card)
        {
            return
                (m_topCard != null && (int)m_topCard.CardValue == (int)i_Card.CardValue + 1 && !i_Card.IsTheSameColor(m_topCard))
                || (m_topCard == null && 13 == (int)i_Card.CardValue);
        }

        public void AttachCardToPile(SolitaireCard i_Card)
        {
            m_pileArrayList.Add(i_Card);
            // The cached top card is refreshed after every attach and detach, so IsLegalMove
            // always sees the current top.
            m_topCard = GetTopCard();
        }

        //*****************************************************************
        public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
        {
            // ArrayList.Remove uses the card's Equals, so it removes the first card with the same
            // value and suit.
            m_pileArrayList.Remove(i_Card);
            m_topCard = GetTopCard();
            return i_Card;
        }

        //*********************************
        public SolitaireCard GetTopCard()
        {
            return m_pileArrayList.Count > 0 ? (SolitaireCard)m_pileArrayList[m_pileArrayList.Count - 1] : null;
        }
    }
}
