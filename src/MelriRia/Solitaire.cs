/*
 * Runs one solitaire game from deal to win. Card taps and drops from SolitaireCardGUI come in
 * through onCardPressed and onCardDropped. These check targets with IsLegalMove or FindNextMove,
 * then call MoveCardsToPile, which moves the card and every card above it, records a SolitaireMove
 * for undo and turns up the tableau card it leaves exposed. Once no face-down card remains in a
 * tableau pile, isGameOver blocks every input handler while a coroutine plays the remaining cards
 * to the foundations. m_gameCards, m_lastMovesStack, gameMoves and the displayer's piles are
 * shared by all of these. resetGame rebuilds the game through createNewSolitaireGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public class Solitaire : AbstractStage
    {

        /// <summary>
        /// Played when the undo button and the more-games button are pressed.
        /// </summary>
        public AudioClip m_clickSound;

        private CardDeck m_cardDeck;
        private SolitaireDisplayer m_solitaireDisplayer;
        /// <summary>
        /// Undo history. onUndoPressed pops one entry and then clears the rest, so only the newest
        /// move is ever undone.
        /// </summary>
        private Stack<SolitaireMove> m_lastMovesStack;
        private List<SolitaireCard> m_gameCards;
        private Player m_player;
        /// <summary>
        /// True while auto-complete runs. Every input handler returns early while it is set.
        /// </summary>
        private bool isGameOver;
        /// <summary>
        /// Allows one undo per recorded move. Recording a move sets it; an undo or a reset clears
        /// it.
        /// </summary>
        private bool isCountMove = true;
        public string m_stageName;
        /// <summary>
        /// Counts taps on the deck, moves and undos. It is shown as the score and reported to
        /// analytics on reset.
        /// </summary>
        private int gameMoves;


        /// <summary>
        /// The displayer must be fetched before createNewSolitaireGame, which places every card
        /// through it. The buttons are wired only after the deal exists.
        /// </summary>
        void Start()
        {
            m_solitaireDisplayer = GetComponent<SolitaireDisplayer>();
            m_lastMovesStack = new Stack<SolitaireMove>();
            m_gameCards = new List<SolitaireCard>();
            createNewSolitaireGame();
            m_solitaireDisplayer.m_DeckButton.OnClick += onDeckPressed;
            m_solitaireDisplayer.m_MoreGamesButton.OnClick += onMoreGamesPressed;
            m_solitaireDisplayer.m_UndoButton.OnClick += onUndoPressed;
            m_solitaireDisplayer.m_NewGameButton.OnClick += onNewGamePressed;
            m_stageName = GetComponent<SolitaireStageSettings>().Tag;
        }

        //*****************************************************************
        public ICardPile FindNextMove(SolitaireCard i_SolitaireCard)
        {
            // Find candidate...
            foreach (FoundationGUI foundation in m_solitaireDisplayer.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>())
            {
                if (IsLegalMove(i_SolitaireCard, foundation))
                {
                    return foundation;
                }
            }

            // Foundations are tried before tableau piles, and the piles in array order, so a
            // tapped card goes to the first legal target found.
            for (int i = 0; i < m_solitaireDisplayer.m_SolitaireCardPileGUI.Length; i++)
            {
                if (IsLegalMove(i_SolitaireCard, m_solitaireDisplayer.m_SolitaireCardPileGUI[i]))
                {
                    return m_solitaireDisplayer.m_SolitaireCardPileGUI[i];
                }
            }

            // Null means no legal target. onCardPressed then shakes the card.
            return null;
        }

        //*************************************************
        private bool isAllCardsReaveled()
        {
            // Only face-down cards in tableau piles count. Face-down stock cards do not stop
            // auto-complete, and an empty card list gives true.
            foreach (SolitaireCard card in m_gameCards)
            {
                if (!card.IsCardShown)
                {
                    if (card.CardPile.GetPileType() == eCardPileType.PILE)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        //*****************************************************************
        private bool IsLegalMove(SolitaireCard i_SolitaireCard, ICardPile i_ToCardPile)
        {
            // The card's CardPile back-reference is its source, so it must be current;
            // MoveCardToPile keeps it current.
            ICardPile fromPile = i_SolitaireCard.CardPile;
            SolitaireCard topFromPile = fromPile.GetTopCard();

            if (i_ToCardPile.GetPileType() == eCardPileType.FOUNDATION)
            {
                // A card may go to a foundation only if it is the top of its pile, which rules out
                // lifting a sequence onto a foundation. Stock cards skip this test. Tableau
                // targets have no such test, so a card can carry the cards above it.
                if (fromPile.GetPileType() != eCardPileType.STOCK && !i_SolitaireCard.Equals(topFromPile))
                {
                    return false;
                }
            }

            // The target pile's own rule makes the final decision.
            return i_ToCardPile.IsLegalMove(i_SolitaireCard);
        }

        //************************************************
        private bool AutoComplete()
        {
            // Makes at most one move per call. Cards are scanned in m_gameCards order against
            // every foundation. The first legal face-up tableau card, or face-up card on top of
            // the stock, is moved and true is returned. False means nothing can move.
            foreach (SolitaireCard card in m_gameCards)
            {
                foreach (FoundationGUI foundation in m_solitaireDisplayer.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>())
                {
                    if (card.IsCardShown && card.CardPile.GetPileType() == eCardPileType.PILE &&
                        IsLegalMove(card, foundation))
                    {
                        // Moves are passed isUndo false, so each one is recorded and counted like
                        // a player move.
                        MoveCardsToPile(card, foundation, false, true);
                        return true;
                    }

                    if (card.IsCardShown && 
                        card.CardPile.GetPileType() == eCardPileType.STOCK && 
                        card.CardPile.GetTopCard().Equals(card) && IsLegalMove(card, foundation))
                    {
                        MoveCardsToPile(card, foundation, false, true);
                        return true;
                    }
                }
            }

            return false;
        }

        private void startAutoComplete()
        {
            StartCoroutine(autoCompleteCoroutine());
        }

        private IEnumerator autoCompleteCoroutine()
        {
            // The 0.3 second pauses let each card's placement show before the next move.
            yield return new WaitForSeconds(0.3f);

            while (AutoComplete())
            {
                yield return new WaitForSeconds(0.3f);
            }

            // After the last move it waits one second, then plays the win animation with resetGame
            // as its callback.
            if (IsGameWon())
            {
                yield return new WaitForSeconds(1f);
                m_solitaireDisplayer.WinAnimation(gameMoves, resetGame);
            }

            // Runs whether or not the game was won. It re-enables the cards that MoveCardsToPile
            // disabled and lets input through again.
            m_solitaireDisplayer.SetAllCardActive(true);
            isGameOver = false;

            yield return null;
        }

        //*****************************************************************
        private void MoveCardsToPile(SolitaireCard i_SolitaireCard, ICardPile i_ToCardPile, bool isUndo, bool isClicked = false)
        {
            // Every call counts, including undo and auto-complete moves.
            increaseGameMoves();
            Stack<SolitaireCard> solitaireCardsStack = new Stack<SolitaireCard>();
            ICardPile fromPile = i_SolitaireCard.CardPile;
            SolitaireCard nextToPut = fromPile.GetTopCard();

            // Organize the pile...
            while (nextToPut != null && !nextToPut.Equals(i_SolitaireCard))
            {
                fromPile.DetachCardFromPile(nextToPut);
                solitaireCardsStack.Push(nextToPut);
                nextToPut = fromPile.GetTopCard();
            }

            fromPile.DetachCardFromPile(i_SolitaireCard);
            solitaireCardsStack.Push(i_SolitaireCard);

            while (solitaireCardsStack.Count > 0)
            {
                MoveCardToPile(solitaireCardsStack.Pop(), fromPile, i_ToCardPile, isClicked);
            }

            // After the move, the source's new top is the card that may need turning face up.
            nextToPut = fromPile.GetTopCard();

            //remeber move...
            if (!isUndo)
            {
                SolitaireMove lastMove = new SolitaireMove(i_SolitaireCard, fromPile, i_ToCardPile);
                // The exposed card is saved only when it is a face-down tableau card, so undo can
                // turn it back down.
                if (fromPile.GetPileType() == eCardPileType.PILE && nextToPut != null && !nextToPut.IsCardShown)
                {
                    lastMove.FlipedCard = nextToPut;
                }
                m_lastMovesStack.Push(lastMove);
                isCountMove = true;
            }

            if (nextToPut != null)
            {
                if (fromPile.GetPileType() == eCardPileType.PILE)
                {
                    if (!nextToPut.IsCardShown)
                    {
                        m_solitaireDisplayer.FlipCardAndSetActive(nextToPut);
                    }
                }
            }

            //if all soliter cards reveald - auto complete is actived
            if (isAllCardsReaveled() && !isGameOver)
            {
                isGameOver = true;
                m_solitaireDisplayer.SetAllCardActive(false);
                startAutoComplete();
            }

            //check win condition
            if (IsGameWon() && !isGameOver)
            {
                m_solitaireDisplayer.WinAnimation(gameMoves, resetGame);
            }
        }

        //***********************************************************
        private void MoveCardToPile(SolitaireCard i_SolitaireCard, ICardPile i_FromCardPile, ICardPile i_ToCardPile, bool isClicked = false)
        {
            // Order: place the card on screen, attach it to the pile's model, then update the
            // back-reference that IsLegalMove and later moves read as the source.
            m_solitaireDisplayer.PlaceCardOnTopPile(i_SolitaireCard, i_ToCardPile, isClicked);
            i_ToCardPile.AttachCardToPile(i_SolitaireCard);
            i_SolitaireCard.CardPile = i_ToCardPile;
        }

        //*************************************************************
        private void onDeckPressed()
        {
            if (isGameOver)
            {
                return;
            }

            // Null means the stock has no next card, and the else branch resets the deck.
            SolitaireCard m_solitaireCard = m_solitaireDisplayer.m_StockGUI.GetNextCard();

            if (m_solitaireCard != null)
            {
                increaseGameMoves();
                // The source and target are both the stock. onUndoPressed sees ToPile as STOCK and
                // hands the undo to UndoStockMove.
                SolitaireMove lastMove = new SolitaireMove(m_solitaireCard, m_solitaireCard.CardPile, m_solitaireCard.CardPile);
                m_lastMovesStack.Push(lastMove);
                isCountMove = true;

                // Only a card that is still face down is turned over and saved as the flipped
                // card.
                if (!m_solitaireCard.IsCardShown)
                {
                    lastMove.FlipedCard = m_solitaireCard;
                    m_solitaireDisplayer.FlipCard(m_solitaireCard);
                }

                m_solitaireDisplayer.SetCardWastePosition(m_solitaireCard);
            }
            else
            {
                m_solitaireDisplayer.m_StockGUI.ResetDeckPosition();
            }
        }

        //*****************************************************************
        void onMoreGamesPressed()
        {
            SoundManager.sharedManager().playEffect(m_clickSound);

            // Asks AdManager for more-games content. Its callback opens a screen and fills it with
            // the tiles, textures and background, and the screen's close handler is set to do
            // nothing.
            AdManager.instance.showMoreGames((background, textures) =>
            {
                new ScreenLauncher("MoreGamesScreenSolitaire", "Harol", (screen) =>
                {
                    MoreGamesScreen moreGamesScreen = screen.GetComponentInParent<MoreGamesScreen>();
                    List<MoreGamesTileData> moreGamesData = AdManager.instance.getMoreGamesTilesList();
                    moreGamesScreen.loadMoreGames(moreGamesData, textures, background);
                    moreGamesScreen.OnClose = () => { };
                }).Launch(() => { });
            });
        }

        //*************************************************
        private void onUndoPressed()
        {
            if (isGameOver)
            {
                return;
            }

            SoundManager.sharedManager().playEffect(m_clickSound);

            // Needs history and a move made since the last undo. Otherwise the undo button is
            // shaken.
            if (m_lastMovesStack.Count > 0 && isCountMove)
            {
                isCountMove = false;
                SolitaireMove lastMove = m_lastMovesStack.Pop();

                if (lastMove.ToPile.GetPileType() == eCardPileType.STOCK)
                {
                    // Stock draws are reversed by the displayer and counted as a move.
                    m_solitaireDisplayer.UndoStockMove();
                    increaseGameMoves();
                }
                else
                {
                    if (lastMove.FlipedCard != null)
                    {
                        // The exposed card is turned face down before the move back, so it is
                        // hidden again once it is covered.
                        m_solitaireDisplayer.FlipCardAndSetActive(lastMove.FlipedCard, false);
                    }

                    // isUndo true keeps the move back out of the history. It still adds to
                    // gameMoves.
                    MoveCardsToPile(lastMove.SolitaireCard, lastMove.FromPile, true, true);
                }

                // Clearing the history allows only a single step of undo.
                m_lastMovesStack.Clear();
            }
            else
            {
                m_solitaireDisplayer.ShakeUndoButton();
            }
        }

        //*************************************************
        private void onNewGamePressed()
        {
            if (isGameOver)
            {
                return;
            }

            resetGame();
        }

        //*****************************
        private void onCardPressed(SolitaireCard i_solitaireCard)
        {
            if (isGameOver)
            {
                return;
            }

            // Check for moves to reveal...
            if (!i_solitaireCard.IsCardShown)
            {
                m_solitaireDisplayer.FlipCard(i_solitaireCard);
                return;
            }

            ICardPile nextMove = FindNextMove(i_solitaireCard);

            if (nextMove != null)
            {
                MoveCardsToPile(i_solitaireCard, nextMove, false, true);
            }
            else
            {
                m_solitaireDisplayer.ShakeCard(i_solitaireCard);
            }
        }

        //********************************************************
        private void onCardDropped(SolitaireCard i_solitaireCard, GameObject go)
        {
            if (isGameOver)
            {
                return;
            }

            ICardPile toPile = null;

            // go is the object hit by the card's drop ray. Null means the drop hit nothing.
            if (go != null)
            {
                SolitaireCardGUI solitaireCard = go.GetComponent<SolitaireCardGUI>();
                ICardPile SolitaireCardPile = (ICardPile)go.GetComponent(typeof(ICardPile));

                if (solitaireCard != null)
                {
                    // A drop onto another card targets that card's pile.
                    toPile = solitaireCard.CardPile;
                }
                else if (SolitaireCardPile != null)
                {
                    toPile = SolitaireCardPile;
                }

                if (toPile != null)
                {
                    // A drop on any foundation goes to the first foundation that accepts the card,
                    // not only to the one that was hit.
                    if (toPile.GetPileType() == eCardPileType.FOUNDATION)
                    {
                        foreach (FoundationGUI foundation in m_solitaireDisplayer.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>())
                        {
                            if (IsLegalMove(i_solitaireCard, foundation))
                            {
                                // Drops pass no isClicked, so it keeps its default of false,
                                // unlike taps.
                                MoveCardsToPile(i_solitaireCard, foundation, false);
                                return;
                            }
                        }
                    }

                    if (IsLegalMove(i_solitaireCard, toPile))
                    {
                        MoveCardsToPile(i_solitaireCard, toPile, false);
                    }
                }
            }
        }

        //******************************************
        bool IsGameWon()
        {
            // True only if every foundation reports complete. With no foundations found it stays
            // true.
            bool isGameWin = true;

            foreach (FoundationGUI foundation in m_solitaireDisplayer.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>())
            {
                isGameWin = foundation.IsFoundationComplete() ? isGameWin : false;
            }

            return isGameWin;

        }

        //****************************************
        void resetGame()
        {
            // The move count and the win flag are reported before the counter is reset.
            var params_dict = new Dictionary<string, string>(){
                {"moves", gameMoves.ToString()}, 
                {"isGameWon", IsGameWon().ToString()}
            };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("solitairGame", params_dict);

            // Undo stays disabled until the first move of the new deal.
            isCountMove = false;
            gameMoves = 0;
            m_solitaireDisplayer.resetGame();
            m_lastMovesStack.Clear();
            // The old cards are cleared so isAllCardsReaveled sees only the new deal.
            m_gameCards.Clear();
            createNewSolitaireGame();
        }

        //*****************************************************************
        private void createNewSolitaireGame()
        {
            m_cardDeck = new CardDeck();

            // Pile i gets i + 1 cards, so 7 piles take 1 + 2 + … + 7 = 28 cards and the rest go to
            // the stock.
            for (int i = 0; i < m_solitaireDisplayer.m_SolitaireCardPileGUI.Length; i++)
            {
                for (int j = 0; j < i + 1; j++)
                {
                    // First, create a new card...
                    SolitaireCard solitaireCard = m_cardDeck.GetCardFromPile();
                    m_gameCards.Add(solitaireCard);

                    // Make the card on GUI...
                    SolitaireCardGUI solitaireCardGUI = m_solitaireDisplayer.createSolitaireGameObject(solitaireCard);

                    solitaireCardGUI.OnCardPressed += onCardPressed;
                    solitaireCardGUI.OnCardDropped += onCardDropped;

                    // Now! Update all displaying aspects of the cards...
                    m_solitaireDisplayer.PlaceCardOnTopPile(solitaireCard, m_solitaireDisplayer.m_SolitaireCardPileGUI[i]);
                    m_solitaireDisplayer.m_SolitaireCardPileGUI[i].AttachCardToPile(solitaireCard);
                    // Dealt tableau cards start face down. The loop at the end turns the top ones
                    // face up.
                    m_solitaireDisplayer.FlipCardAndSetActive(solitaireCard, false);
                    solitaireCard.CardPile = m_solitaireDisplayer.m_SolitaireCardPileGUI[i];
                }
            }

            // Add the rest cards into deck. and mix them up...
            while (!m_cardDeck.IsDeckEmpty())
            {
                SolitaireCard solitaireCard = m_cardDeck.GetCardFromPile();

                m_gameCards.Add(solitaireCard);

                m_solitaireDisplayer.m_StockGUI.AttachCardToPile(solitaireCard);

                SolitaireCardGUI solitaireCardGUI = m_solitaireDisplayer.createSolitaireGameObject(solitaireCard);

                solitaireCardGUI.OnCardPressed += onCardPressed;
                solitaireCardGUI.OnCardDropped += onCardDropped;

                m_solitaireDisplayer.FlipCardAndSetActive(solitaireCard);

                solitaireCard.CardPile = m_solitaireDisplayer.m_StockGUI;

                m_solitaireDisplayer.PlaceCardToStock(solitaireCard);
            }

            // ...Then flip the cards at the top of each column
            for (int i = 0; i < m_solitaireDisplayer.m_SolitaireCardPileGUI.Length; i++)
            {
                // Every pile received at least one card, so each pile has a top card here.
                SolitaireCard c = m_solitaireDisplayer.m_SolitaireCardPileGUI[i].GetTopCard();
                m_solitaireDisplayer.FlipCardAndSetActive(c);
            }

            m_solitaireDisplayer.m_StockGUI.ResetDeckPosition();
        }

        //***********************************************
        void increaseGameMoves()
        {
            // Keeps the displayed score in step with the counter.
            gameMoves++;
            m_solitaireDisplayer.SetScoreText(gameMoves.ToString());
        }

        //***************************************
        void OnDestroy()
        {
            // Removes exactly the four button handlers that Start added.
            m_solitaireDisplayer.m_DeckButton.OnClick -= onDeckPressed;
            m_solitaireDisplayer.m_MoreGamesButton.OnClick -= onMoreGamesPressed;
            m_solitaireDisplayer.m_UndoButton.OnClick -= onUndoPressed;
            m_solitaireDisplayer.m_NewGameButton.OnClick -= onNewGamePressed;
        }

        //***************************************
        public override void setPlayer(Player player)
        {
            m_player = player;
        }

        //***************************************
        public override string getStageName()
        {
            // Holds the Tag read in Start, so it is null before Start runs.
            return m_stageName;
        }
    }
}
