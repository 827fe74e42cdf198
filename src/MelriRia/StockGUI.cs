using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// m_Cards holds waste and deck in one list: indices 0..m_CurrentIndex are the waste, with the
    /// top card at m_CurrentIndex, and the rest is the deck. -1 means the waste is empty.
    /// </summary>
    public class StockGUI : MonoBehaviour, ICardPile
    {
        public Transform m_WastePosition;

        private List<SolitaireCard> m_Cards = new List<SolitaireCard>();
        private Dictionary<SolitaireCard, SolitaireCardGUI> m_CardGUIs = new Dictionary<SolitaireCard, SolitaireCardGUI>();
        private int m_CurrentIndex = -1;
        private Vector3 m_kVerticalOffset = new Vector3(0f, 0f, -0.001f);

        public bool IsLegalMove(SolitaireCard i_Card)
        {
            // Cards only leave the stock
            return false;
        }

        public SolitaireCard GetTopCard()
        {
            return m_CurrentIndex >= 0 && m_CurrentIndex < m_Cards.Count ? m_Cards[m_CurrentIndex] : null;
        }

        public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
        {
            int index = m_Cards.IndexOf(i_Card);
            if (index >= 0)
            {
                m_Cards.RemoveAt(index);
                // Removing at or below the top index moves the waste down by one. With [A,B,C] and
                // index 1, removing B leaves [A,C] with A on top.
                if (index <= m_CurrentIndex)
                {
                    m_CurrentIndex--;
                }
            }
            return i_Card;
        }

        // A dealt card goes under the deck, a card brought back by undo goes back on top of the waste
        public void AttachCardToPile(SolitaireCard i_Card)
        {
            // Goes in right after the top waste card and becomes the new top; from -1 the card
            // goes to slot 0.
            m_Cards.Insert(m_CurrentIndex + 1, i_Card);
            m_CurrentIndex++;
        }

        public void SetCardPosition(SolitaireCardGUI solitaireCardGUI, bool isTween = false)
        {
            m_CardGUIs[solitaireCardGUI.SolitaireCard] = solitaireCardGUI;
            int index = m_Cards.IndexOf(solitaireCardGUI.SolitaireCard);
            // A card not yet attached (brought back by undo) is about to go on top of the waste
            bool onWaste = index < 0 || index <= m_CurrentIndex;
            if (index < 0)
            {
                index = m_CurrentIndex + 1;
            }
            Vector3 positionToSet = onWaste ? getWastePosition(index) : getDeckPosition(index);

            if (isTween)
            {
                // The card is lifted 3 units toward the camera so it draws above others while it
                // moves; completion snaps it back exactly.
                solitaireCardGUI.transform.position += new Vector3(0f, 0f, -3f);
                solitaireCardGUI.transform.positionTo(0.2f, positionToSet).setOnCompleteHandler((t) =>
                {
                    solitaireCardGUI.transform.position = positionToSet;
                });
            }
            else
            {
                solitaireCardGUI.transform.position = positionToSet;
            }
        }

        public eCardPileType GetPileType()
        {
            return eCardPileType.STOCK;
        }

        // Draws the next card of the deck onto the waste; null when the deck is used up
        public SolitaireCard GetNextCard()
        {
            // Does not advance when the deck is used up, so repeated calls return null without
            // side effects.
            if (m_CurrentIndex + 1 >= m_Cards.Count)
            {
                return null;
            }
            m_CurrentIndex++;
            return m_Cards[m_CurrentIndex];
        }

        // Puts the top waste card back on the deck; returns it, or null when the waste is empty
        public SolitaireCard ReturnTopCardToDeck()
        {
            SolitaireCard card = GetTopCard();
            if (card == null)
            {
                return null;
            }
            // The card keeps its slot in the list; lowering the index alone makes it the first
            // deck card.
            m_CurrentIndex--;
            SolitaireCardGUI cardGUI;
            if (m_CardGUIs.TryGetValue(card, out cardGUI))
            {
                turnFaceDown(cardGUI);
                cardGUI.transform.position = getDeckPosition(m_Cards.IndexOf(card));
            }
            return card;
        }

        public void SetCardWastePosition(SolitaireCardGUI solitaireCardGUI)
        {
            m_CardGUIs[solitaireCardGUI.SolitaireCard] = solitaireCardGUI;
            solitaireCardGUI.setCardActive(true);
            int index = m_Cards.IndexOf(solitaireCardGUI.SolitaireCard);
            // A card not in the list gets index -1 and lands exactly on the waste anchor.
            Vector3 positionToSet = getWastePosition(index);
            solitaireCardGUI.transform.position += new Vector3(0f, 0f, -3f);
            solitaireCardGUI.transform.positionTo(0.2f, positionToSet).setOnCompleteHandler((t) =>
            {
                solitaireCardGUI.transform.position = positionToSet;
            });
        }

        // Turns the whole waste back over onto the deck
        public void ResetDeckPosition()
        {
            m_CurrentIndex = -1;
            for (int i = 0; i < m_Cards.Count; i++)
            {
                SolitaireCardGUI cardGUI;
                if (m_CardGUIs.TryGetValue(m_Cards[i], out cardGUI))
                {
                    turnFaceDown(cardGUI);
                    cardGUI.transform.position = getDeckPosition(i);
                }
            }
        }

        public void Reset()
        {
            // Only the data is cleared; the card objects are destroyed by SolitaireDisplayer.
            m_Cards.Clear();
            m_CardGUIs.Clear();
            m_CurrentIndex = -1;
        }

        private void turnFaceDown(SolitaireCardGUI cardGUI)
        {
            if (cardGUI.SolitaireCard.IsCardShown)
            {
                cardGUI.FlipCard();
            }
            cardGUI.setCardActive(false);
        }

        // The first card to draw lies on top of the deck, which lies under its button
        private Vector3 getDeckPosition(int index)
        {
            // Lower indices sit nearer the camera: with 24 cards, index 0 is offset -0.024 in z
            // and index 23 is offset -0.001, all 1 unit behind the stock.
            return transform.position + new Vector3(0f, 0f, 1f) + m_kVerticalOffset * (m_Cards.Count - index);
        }

        private Vector3 getWastePosition(int index)
        {
            Vector3 wastePosition = m_WastePosition != null ? m_WastePosition.position : transform.position;
            // Newer waste cards sit nearer the camera: index 0 is -0.001 in z and index 2 is
            // -0.003.
            return wastePosition + m_kVerticalOffset * (index + 1);
        }
    }
}
