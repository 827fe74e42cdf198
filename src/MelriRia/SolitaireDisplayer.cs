/*
 * Draws a solitaire game: it makes one card object per game card, keeps the map from card to view,
 * and moves, flips, shakes and activates those views when asked. Every per-card call looks its
 * view up through GetCardGUI and does nothing for a card that has no view, so cards must be
 * created with createSolitaireGameObject first. Where a card sits is decided by the ICardPile or
 * StockGUI it is handed to. WinAnimation flings every card off screen and shows the win screen
 * before calling back, and resetGame destroys all views and resets every pile before a new deal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SolitaireDisplayer : MonoBehaviour
    {
        public tk2dUIItem m_DeckButton;
        public tk2dUIItem m_MoreGamesButton;
        public tk2dUIItem m_UndoButton;
        public tk2dUIItem m_NewGameButton;

        /// <summary>
        /// Parent whose FoundationGUI children are reset by resetGame.
        /// </summary>
        public GameObject m_FoundationPilesGameObject;
        /// <summary>
        /// Card piles reset one by one by resetGame, which expects no null entries.
        /// </summary>
        public SolitaireCardPileGUI[] m_SolitaireCardPileGUI;
        public StockGUI m_StockGUI;

        /// <summary>
        /// Template instantiated once per card; it needs a SolitaireCardGUI component, which
        /// createSolitaireGameObject uses without a null check.
        /// </summary>
        public GameObject m_CardPrefab;
        public Transform m_CardsContainer;
        public tk2dTextMesh m_ScoreText;

        public GameObject m_WinScreen;
        public tk2dTextMesh m_WinMovesText;
        /// <summary>
        /// Minimum time the win screen stays up; a longer card cascade extends it.
        /// </summary>
        public float m_WinDisplaySeconds = 3f;

        /// <summary>
        /// One view per game card; the later calls find views here, and resetGame empties it.
        /// </summary>
        private Dictionary<SolitaireCard, SolitaireCardGUI> m_cardGUIs = new Dictionary<SolitaireCard, SolitaireCardGUI>();
        private Vector3 m_kShakeMagnitude = new Vector3(10f, 0f, 0f);
        private const float SHAKE_DURATION = 0.3f;

        void Awake()
        {
            if (m_WinScreen != null)
            {
                m_WinScreen.SetActive(false);
            }
        }

        //*****************************************************************
        public SolitaireCardGUI createSolitaireGameObject(SolitaireCard i_SolitaireCard)
        {
            GameObject cardObject = Instantiate(m_CardPrefab);
            cardObject.transform.parent = m_CardsContainer != null ? m_CardsContainer : transform;
            cardObject.SetActive(true);

            SolitaireCardGUI solitaireCardGUI = cardObject.GetComponent<SolitaireCardGUI>();
            solitaireCardGUI.initCard(i_SolitaireCard);
            // Indexer assignment: a second view created for the same card replaces the first in
            // the map.
            m_cardGUIs[i_SolitaireCard] = solitaireCardGUI;

            return solitaireCardGUI;
        }

        /// <summary>
        /// Returns null for a card with no view, which each card method below treats as nothing to
        /// do.
        /// </summary>
        public SolitaireCardGUI GetCardGUI(SolitaireCard i_SolitaireCard)
        {
            SolitaireCardGUI solitaireCardGUI;
            m_cardGUIs.TryGetValue(i_SolitaireCard, out solitaireCardGUI);
            return solitaireCardGUI;
        }

        //*****************************************************************
        public void PlaceCardOnTopPile(SolitaireCard i_SolitaireCard, ICardPile i_CardPile, bool isClicked = false)
        {
            SolitaireCardGUI solitaireCardGUI = GetCardGUI(i_SolitaireCard);
            if (solitaireCardGUI != null)
            {
                i_CardPile.SetCardPosition(solitaireCardGUI, isClicked);
            }
        }

        /// <summary>
        /// The stock is treated as a pile like any other, so this is PlaceCardOnTopPile with
        /// m_StockGUI.
        /// </summary>
        public void PlaceCardToStock(SolitaireCard i_SolitaireCard)
        {
            PlaceCardOnTopPile(i_SolitaireCard, m_StockGUI);
        }

        /// <summary>
        /// StockGUI also activates the view and tweens it to the waste slot matching the card's
        /// place in the stock.
        /// </summary>
        public void SetCardWastePosition(SolitaireCard i_SolitaireCard)
        {
            SolitaireCardGUI solitaireCardGUI = GetCardGUI(i_SolitaireCard);
            if (solitaireCardGUI != null)
            {
                m_StockGUI.SetCardWastePosition(solitaireCardGUI);
            }
        }

        // Undoes the last draw: the top waste card goes back onto the deck face down
        public void UndoStockMove()
        {
            // The returned card is ignored; when the waste is empty nothing happens.
            m_StockGUI.ReturnTopCardToDeck();
        }

        //*****************************************************************
        public void FlipCard(SolitaireCard i_SolitaireCard)
        {
            SolitaireCardGUI solitaireCardGUI = GetCardGUI(i_SolitaireCard);
            if (solitaireCardGUI != null)
            {
                solitaireCardGUI.FlipCard();
            }
        }

        /// <summary>
        /// FlipCard followed by setCardActive on the same view; i_IsActive defaults to true.
        /// </summary>
        public void FlipCardAndSetActive(SolitaireCard i_SolitaireCard, bool i_IsActive = true)
        {
            SolitaireCardGUI solitaireCardGUI = GetCardGUI(i_SolitaireCard);
            if (solitaireCardGUI != null)
            {
                solitaireCardGUI.FlipCard();
                solitaireCardGUI.setCardActive(i_IsActive);
            }
        }

        /// <summary>
        /// Covers every view created so far, whichever pile or stock holds it.
        /// </summary>
        public void SetAllCardActive(bool i_IsActive)
        {
            foreach (SolitaireCardGUI solitaireCardGUI in m_cardGUIs.Values)
            {
                solitaireCardGUI.setCardActive(i_IsActive);
            }
        }

        //*****************************************************************
        public void ShakeCard(SolitaireCard i_SolitaireCard)
        {
            SolitaireCardGUI solitaireCardGUI = GetCardGUI(i_SolitaireCard);
            if (solitaireCardGUI != null)
            {
                solitaireCardGUI.transform.shake(SHAKE_DURATION, m_kShakeMagnitude);
            }
        }

        /// <summary>
        /// Unlike the card calls there is no null check here, so m_UndoButton must be assigned.
        /// </summary>
        public void ShakeUndoButton()
        {
            m_UndoButton.transform.shake(SHAKE_DURATION, m_kShakeMagnitude);
        }

        public void SetScoreText(string i_Text)
        {
            if (m_ScoreText != null)
            {
                m_ScoreText.text = i_Text;
            }
        }

        //*****************************************************************
        public void WinAnimation(int i_Moves, Action i_OnComplete)
        {
            // Runs as a coroutine on this MonoBehaviour, so deactivating or destroying its game
            // object stops the sequence before i_OnComplete is called.
            StartCoroutine(winAnimationCoroutine(i_Moves, i_OnComplete));
        }

        private IEnumerator winAnimationCoroutine(int i_Moves, Action i_OnComplete)
        {
            SetAllCardActive(false);

            // The cards of the foundations fly down off the table one after the other
            float delay = 0f;
            // Iterates every view in m_cardGUIs, each starting 0.02 seconds after the one before;
            // with 52 views the last starts at 1.02 s.
            foreach (SolitaireCardGUI solitaireCardGUI in m_cardGUIs.Values)
            {
                // The true argument makes the target relative: each card drops 1000 units and
                // drifts a random -300 to 300 on x, with an ease that accelerates it.
                GoTweenConfig tweenConfig = new GoTweenConfig()
                    .addTweenProperty(new PositionTweenProperty(new Vector3(UnityEngine.Random.Range(-300f, 300f), -1000f, 0f), true))
                    .setEaseType(GoEaseType.QuadIn)
                    .setDelay(delay);
                Go.addTween(new GoTween(solitaireCardGUI.transform, 1f, tweenConfig));
                delay += 0.02f;
            }

            if (m_WinScreen != null)
            {
                m_WinScreen.SetActive(true);
            }
            if (m_WinMovesText != null)
            {
                m_WinMovesText.text = i_Moves.ToString();
            }

            // Waits for the longer of the set display time and the end of the cascade; e.g. 52
            // views leave delay at 1.04, giving 2.04 s, so the default of 3 s wins.
            yield return new WaitForSeconds(Mathf.Max(m_WinDisplaySeconds, delay + 1f));

            if (m_WinScreen != null)
            {
                m_WinScreen.SetActive(false);
            }

            // Runs only after the win screen has been hidden.
            if (i_OnComplete != null)
            {
                i_OnComplete();
            }
        }

        //*****************************************************************
        public void resetGame()
        {
            foreach (SolitaireCardGUI solitaireCardGUI in m_cardGUIs.Values)
            {
                // Unity's null check skips views already destroyed elsewhere.
                if (solitaireCardGUI != null)
                {
                    Destroy(solitaireCardGUI.gameObject);
                }
            }
            // Cleared after the loop, because changing the dictionary while enumerating Values
            // would throw.
            m_cardGUIs.Clear();

            for (int i = 0; i < m_SolitaireCardPileGUI.Length; i++)
            {
                m_SolitaireCardPileGUI[i].Reset();
            }

            // GetComponentsInChildren without true skips inactive foundations, which keep their
            // state.
            foreach (FoundationGUI foundation in m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>())
            {
                foundation.Reset();
            }

            // The stock forgets its cards and views and returns to its no-draw index of -1.
            m_StockGUI.Reset();
            SetScoreText("0");
        }
    }
}
