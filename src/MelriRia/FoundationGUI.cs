/*
 * Scene component for one foundation pile. It hands the rules and card storage to a Foundation
 * built for the suit set in the Inspector, and it places cards on screen. It counts the cards it
 * holds so that SetCardPosition can stack each one slightly further along negative z. Start builds
 * the Foundation; Reset rebuilds it and clears the count.
 */
using MelriRia;
using UnityEngine;
namespace MelriRia
{
    public class FoundationGUI : MonoBehaviour, ICardPile
    {
        #region Inspector public fields
        public eCardsSuit m_eCardsSuit;
        #endregion

        #region  Private fields
        /// <summary>
        /// Set only through the CardOnTop property; nothing shown here keeps it in step with the
        /// Foundation's top card.
        /// </summary>
        private SolitaireCard m_CardOnTop;
        private Foundation m_Foundation;
        private Vector3 m_kVerticalOffset = new Vector3(0, 0, 0.001f);
        private Vector3 m_vPosition;
        private int m_numCardsInFoundation;
        #endregion
        #region Public properties
        public SolitaireCard CardOnTop
        {
            get
            {
                return m_CardOnTop;
            }

            set
            {
                m_CardOnTop = value;
            }
        }

        #endregion

        #region Private methods
        // Use this for initialization
        void Start()
        {
            m_Foundation = new Foundation(this.m_eCardsSuit);
            m_vPosition = Vector3.zero;
        }
        #endregion
        #region Public methods
        public bool IsFoundationComplete()
        {
            return m_Foundation.IsFoundationComplete();
        }

        public bool IsLegalMove(SolitaireCard i_Card)
        {
            return m_Foundation.IsLegalMove(i_Card);
        }


        public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
        {
            m_vPosition += m_kVerticalOffset;
            // The next SetCardPosition call recomputes m_vPosition from the count, which replaces
            // the offset added above.
            m_numCardsInFoundation--;
            return m_Foundation.DetachCardFromPile(i_Card);
        }

        public void AttachCardToPile(SolitaireCard i_Card)
        {
            m_numCardsInFoundation++;
            m_Foundation.AttachCardToPile(i_Card);

        }

        public SolitaireCard GetTopCard()
        {
            return m_Foundation.GetTopCard();
        }

        public void SetCardPosition(SolitaireCardGUI solitaireCardGUI, bool isTween = false)
        {
            // The slot depends on the current count. Called after AttachCardToPile for the third
            // card, it gives the pile's position plus (0, 0, -0.003).
            m_vPosition = this.gameObject.transform.position + new Vector3(0, 0, -0.001f) * m_numCardsInFoundation;
			solitaireCardGUI.transform.position +=  new Vector3(0,0,-3);

            if (isTween)
            {
                solitaireCardGUI.transform.positionTo(0.2f, m_vPosition).setOnCompleteHandler((t) => {
                    // The lambda reads m_vPosition only when the tween ends, so calling this
                    // method again before then changes where this card finally snaps.
                    solitaireCardGUI.transform.position = m_vPosition;
                });
            }
            else
                solitaireCardGUI.transform.position = m_vPosition;

            
            
        }

        public void Reset()
        {
            m_numCardsInFoundation = 0;
            m_Foundation = new Foundation(this.m_eCardsSuit);
            m_vPosition = Vector3.zero;
        }
        public eCardPileType GetPileType()
        {
            return eCardPileType.FOUNDATION;
        }
        #endregion

    }
}
