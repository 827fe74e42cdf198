/*
 * A single card's data: color, suit and value are fixed when it is built, while the pile it lies
 * in and whether it faces up can change. Equality compares value and suit only, and that equality
 * is what piles and moves use to find a card.
 */
using System;

namespace MelriRia
{
    public class SolitaireCard
    {
        private eCardsColor m_Color;
        private eCardsSuit m_Suit;
        private eCardValue m_Value;
        private ICardPile m_CardPile;
        /// <summary>
        /// A new card starts face up. Tableau dealing turns cards down through the displayer.
        /// </summary>
        private bool m_IsCardShown = true;

        public SolitaireCard(eCardsColor i_CardColor, eCardsSuit i_CardSuit, eCardValue i_CardValue)
        {
            m_Color = i_CardColor;
            m_Suit = i_CardSuit;
            m_Value = i_CardValue;
        }

        public eCardsSuit Suit
        {
            get { return m_Suit; }
        }

        public eCardsColor Color
        {
            get { return m_Color; }
        }

        public eCardValue CardValue
        {
            get { return m_Value; }
        }

        //********************************
        public ICardPile CardPile
        {
            get { return m_CardPile; }
            set { m_CardPile = value; }
        }
        
        //************************************
        public bool IsCardShown
        {
            get { return m_IsCardShown; }
            set { m_IsCardShown = value; }
        }

        //*********************************************************
        public bool IsTheSameColor(SolitaireCard i_otherCard)
        {
            // Used by the tableau rule that needs alternating colors.
            return m_Color == i_otherCard.Color;
        }

        //**************************************************************
        public override bool Equals(Object i_otherCard)
        {
            // Color is not compared, so two cards with the same value and suit are equal.
            // ArrayList.Remove and the top-card checks rely on this.
            SolitaireCard j = (SolitaireCard)i_otherCard;

            return i_otherCard != null && j.CardValue == m_Value && j.Suit == m_Suit;
        }
    }
}
