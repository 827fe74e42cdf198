/*
 * Unity component for one tableau column that satisfies ICardPile. It forwards the rules and card
 * storage to a SolitaireCardPile, and keeps its own card count to lay cards out. SetCardPosition
 * cascades cards down the screen and can animate a card into place.
 */
using UnityEngine;


namespace MelriRia
{
    public class SolitaireCardPileGUI : MonoBehaviour, ICardPile
    {
        private SolitaireCardPile m_solitaireCardPile;
        private bool isPutCard;

        /// <summary>
        /// Changed only by attach, detach and Reset, and used only for layout.
        /// </summary>
        public int numOfCardsInPile;

        void Awake()
        {
            m_solitaireCardPile = new SolitaireCardPile();
        }

        public bool IsLegalMove(SolitaireCard i_Card)
        {
            return m_solitaireCardPile.IsLegalMove(i_Card);
        }

        public SolitaireCard GetTopCard()
        {
            return m_solitaireCardPile.GetTopCard();
        }

        public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
        {
            numOfCardsInPile--;
            m_solitaireCardPile.DetachCardFromPile(i_Card);
            return i_Card;
        }

        public void AttachCardToPile(SolitaireCard i_Card)
        {
            numOfCardsInPile++;
            m_solitaireCardPile.AttachCardToPile(i_Card);
        }

        public void SetCardPosition(SolitaireCardGUI solitaireCardGUI, bool isTween = false)
        {
            // The first 6 steps are 25 units each and later ones 20. For a count of 8, the offset
            // is -25 × 6 + -20 × 2 = -190 in y. Each step also moves the card 0.001 closer in z,
            // so later cards draw on top.
            int maxCardInPile = 6;
            Vector3 positionToSet = transform.position;

            if (numOfCardsInPile > maxCardInPile)
            {
                positionToSet = transform.position + new Vector3(0f, -25f, 0f) * maxCardInPile + new Vector3(0f, -20f, 0f) * (numOfCardsInPile - maxCardInPile);
            }
            else
            {
                positionToSet = transform.position + new Vector3(0f, -25f, 0f) * numOfCardsInPile;

            }

            positionToSet += new Vector3(0f, 0f, -0.001f) * numOfCardsInPile;

            if (isTween)
            {
                // Only one tween runs at a time. While one is running, other cards jump straight
                // to their spot.
                if (!isPutCard)
                {
                    isPutCard =  true;
                    // The card is pulled forward and its input switched off for the 0.2 second
                    // tween. Both are undone when the tween completes.
                    solitaireCardGUI.transform.position += new Vector3(0f, 0f, -3f);
                    solitaireCardGUI.setCardActive(false);
                    solitaireCardGUI.transform.positionTo(0.2f, positionToSet).setOnCompleteHandler((t) =>
                    {
                        solitaireCardGUI.setCardActive(true);
                        isPutCard = false;
                    });
                }
                else
                    solitaireCardGUI.transform.position = positionToSet;
            }
            else
            {
                solitaireCardGUI.transform.position = positionToSet;
            }
        }

        public void Reset()
        {
            // A new model drops every card reference, and the layout count starts over from zero.
            m_solitaireCardPile = new SolitaireCardPile();
            numOfCardsInPile = 0;
        }

        public eCardPileType GetPileType()
        {
            return eCardPileType.PILE;
        }
    }
}
