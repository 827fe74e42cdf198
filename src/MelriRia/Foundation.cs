/*
 * Models one foundation pile that takes cards of a single suit in rising order. The last card's
 * value is kept apart from the stack. IsLegalMove and IsFoundationComplete read that value, while
 * GetTopCard and DetachCardFromPile work on the stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace MelriRia
{
    public class Foundation
    {
        eCardsSuit m_kingFoundation;
        Stack<SolitaireCard> m_foundationCardStack;
        eCardValue m_topCardValue;

        public Foundation(eCardsSuit i_CardSuit)
        {
            m_foundationCardStack = new Stack<SolitaireCard>();

            m_kingFoundation = i_CardSuit;

            // NONE marks an empty pile, so the first legal card is the value that directly follows
            // NONE.
            m_topCardValue = eCardValue.NONE;
        }

        public SolitaireCard GetTopCard()
        {
            if (m_foundationCardStack.Count > 0)
                return m_foundationCardStack.Peek();

            return null;
        }


        public bool IsFoundationComplete()
        {
            //the top card is the last card(King)
            return m_topCardValue == eCardValue.KING;
        }


        public bool IsLegalMove(SolitaireCard i_Card)
        {
            bool retval;
            // A move is legal only when the suit matches and the value is exactly one above the
            // current top. For example, with a 5 on top, only a 6 of this pile's suit is accepted.
            if (i_Card.Suit == m_kingFoundation && (i_Card.CardValue == m_topCardValue + 1))
                retval = true;
            else
                retval = false;

            return retval;

        }


        public void AttachCardToPile(SolitaireCard i_Card)
        {

            m_foundationCardStack.Push(i_Card);
            m_topCardValue = i_Card.CardValue;
        }

        public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
        {
            // The new top value comes from the card passed in, not from the popped card, so
            // callers must pass the card that is currently on top to keep the two in step. On an
            // empty stack the value still changes, but null is returned.
            m_topCardValue = i_Card.CardValue - 1;

            SolitaireCard retVal;
            if (m_foundationCardStack.Count > 0)
                retVal = m_foundationCardStack.Pop();
            else
                retVal = null;

            return retVal;
        }

    }
}
