/*
 * Deals a 52-card deck at random without replacement. The constructor fills a list, and each
 * GetCardFromPile call removes one random entry and returns it. IsDeckEmpty tells callers when
 * dealing must stop.
 */
using MelriRia;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace MelriRia
{
    public class CardDeck
    {
        private List<SolitaireCard> m_allCardsList;

        public CardDeck()
        {
            // Initialize the deck by starting with the Red cards, then the black ones.
            m_allCardsList = new List<SolitaireCard>();
            // Each value from 1 to 13 adds one card of every suit, so the list ends up with 52
            // cards, four per value.
            for (int currCardValue = 1; currCardValue <= 13; currCardValue++)
            {
                m_allCardsList.Add(new SolitaireCard(eCardsColor.RED, eCardsSuit.HEARTS, (eCardValue)currCardValue));
                m_allCardsList.Add(new SolitaireCard(eCardsColor.RED, eCardsSuit.DIAMONDS, (eCardValue)currCardValue));
                m_allCardsList.Add(new SolitaireCard(eCardsColor.BLACK, eCardsSuit.SPADES, (eCardValue)currCardValue));
                m_allCardsList.Add(new SolitaireCard(eCardsColor.BLACK, eCardsSuit.CLOBS, (eCardValue)currCardValue));
            }
        }

        public SolitaireCard GetCardFromPile()
        {
            // Unity's integer Range excludes the upper bound, so the index always falls inside the
            // list; check IsDeckEmpty first, because indexing an empty list throws.
            int randomCardIndex = UnityEngine.Random.Range(0, m_allCardsList.Count);
            SolitaireCard returnCard = m_allCardsList[randomCardIndex];
            m_allCardsList.RemoveAt(randomCardIndex);
            return returnCard;
        }

        public bool IsDeckEmpty()
        {
            return m_allCardsList.Count == 0;
        }
    }
}
