/*
 * Drives the solitaire stage end to end through a local TestServer and the engine loop, and also
 * checks the pile and foundation rule objects directly. Each stage test starts the app, seeds
 * Unity's random generator, replaces the stage and finds the SolitaireDisplayer. Small helpers
 * read cards, piles and the score text from that displayer. Tap, Drag and Click simulate input and
 * then advance eight frames, so moves settle before any assertion. Play is a scripted player that
 * taps until a condition holds, letting tests reach mid-game and end-game states from the fixed
 * deal.
 */
using System;
using System.Linq;
using System.Net;
using MelriRia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The Klondike solitaire stage ("Harol", src/Resources/Harol/Stage.json, in GameConfig's stage list),
	/// opened behind the launch check as the stages replace each other, with a seeded deal, and played by taps, drags and
	/// its buttons.</summary>
	public class SolitaireTests : EngineTest
	{
		// Seed 15 deals the tops 5♥ 3♣ 5♣ 3♦ 2♠ Q♣ A♦, and the patient player below wins it.
		const int Seed = 15;

		static SolitaireDisplayer Open(TestServer server)
		{
			Assert.True(server.StartApp());
			// Seeding after startup and just before the stage replacement ties the deal to Seed,
			// so the named cards the tests look up sit where they expect.
			UnityEngine.Random.InitState(Seed);
			AppEnvironment.instance.ReplaceStage("Harol", StageOpenTriggerType.OpenedFromAnotherStage);
			// Two frames let the stage load and deal before the displayer is searched for;
			// FindObjectOfType returns null if it is not there yet.
			EngineLoop.RunFrames(2);
			return Object.FindObjectOfType<SolitaireDisplayer>();
		}

		/// <summary>
		/// Cards covers every card under the container, wherever it lies: tableau, deck or
		/// foundation. In narrows that to one pile by object reference.
		/// </summary>
		static SolitaireCardGUI[] Cards(SolitaireDisplayer d) { return d.m_CardsContainer.GetComponentsInChildren<SolitaireCardGUI>(); }
		static SolitaireCardGUI[] In(SolitaireDisplayer d, ICardPile pile) { return Cards(d).Where(c => c.CardPile == pile).ToArray(); }
		static SolitaireCardGUI Top(SolitaireDisplayer d, int pile) { return d.GetCardGUI(d.m_SolitaireCardPileGUI[pile].GetTopCard()); }
		/// <summary>
		/// Only the seven tableau piles are in this array, so PileOf gives -1 for a card on the
		/// deck or a foundation.
		/// </summary>
		static int PileOf(SolitaireDisplayer d, SolitaireCardGUI card) { return Array.IndexOf(d.m_SolitaireCardPileGUI, card.CardPile); }
		static bool Up(SolitaireCardGUI card) { return card.SolitaireCard.IsCardShown; }
		static string Score(SolitaireDisplayer d) { return d.m_ScoreText.text; }

		static SolitaireCardGUI Find(SolitaireDisplayer d, eCardValue value, eCardsSuit suit)
		{
			return Cards(d).Single(c => c.CardValue == value && c.Suit == suit);
		}

		static bool Tap(SolitaireCardGUI card)
		{
			// A card whose item refuses presses is not clicked, and Tap returns false; Play relies
			// on that to fall back to the deck button.
			var item = card.GetComponent<tk2dUIItem>();
			if (!item.CanBePressed) return false;
			item.SimulateClick();
			EngineLoop.RunFrames(8);
			return true;
		}

		/// <summary>A finger picks the card up, drags it over the other card and lets it go there.</summary>
		static void Drag(SolitaireCardGUI card, SolitaireCardGUI onto)
		{
			var item = card.GetComponent<tk2dUIItem>();
			// The press must be accepted or the test fails. The card is then dragged to the
			// target's world position, and on release the game decides whether the drop is legal.
			Assert.True(item.SimulateDown());
			card.GetComponent<tk2dUIDragItem>().SimulateDrag(onto.transform.position);
			item.SimulateUp();
			// Eight frames give the drop or snap-back time to settle before positions are read.
			EngineLoop.RunFrames(8);
		}

		static void Click(tk2dUIItem button) { button.SimulateClick(); EngineLoop.RunFrames(8); }

		/// <summary>Plays the dealt game by taps as a patient player would, until the condition holds: a card to a foundation,
		/// the deepest face-up card of a pile onto another pile when that turns a card or empties the pile for a king, the
		/// waste's top card anywhere, else the deck.</summary>
		static void Play(SolitaireDisplayer d, Func<bool> until)
		{
			var game = d.GetComponent<Solitaire>();
			// The 1500-step cap keeps a stuck game from looping forever; the final assert then
			// fails instead.
			for (int step = 0; step < 1500 && !until(); step++)
			{
				// Face-up, pressable cards anywhere on the table, including the waste card held by
				// the stock pile.
				var shown = Cards(d).Where(c => Up(c) && c.GetComponent<tk2dUIItem>().CanBePressed).ToArray();
				// Top cards of their piles, excluding foundations, so a card already placed is
				// never picked again.
				var tops = shown.Where(c => c.SolitaireCard.Equals(c.CardPile.GetTopCard()) && c.CardPile.GetPileType() != eCardPileType.FOUNDATION);
				// First priority: any top card that has a move to a foundation.
				var pick = tops.FirstOrDefault(c => game.FindNextMove(c.SolitaireCard)?.GetPileType() == eCardPileType.FOUNDATION);
				if (pick == null)
					pick = shown.Where(c => c.CardPile.GetPileType() == eCardPileType.PILE).GroupBy(c => c.CardPile)
						.Select(g => g.OrderByDescending(c => c.CardValue).First())
						.FirstOrDefault(c => game.FindNextMove(c.SolitaireCard) != null
							&& (In(d, c.CardPile).Any(o => !Up(o)) || c.CardValue != eCardValue.KING));
				if (pick == null)
					pick = tops.FirstOrDefault(c => c.CardPile.GetPileType() == eCardPileType.STOCK && game.FindNextMove(c.SolitaireCard) != null);
				// With nothing to play, or when the chosen card refuses the tap, the deck is
				// drawn.
				if (pick == null || !Tap(pick)) Click(d.m_DeckButton);
			}
			Assert.True(until());
		}

		// ---- K1 Klondike solitaire ----

		[Fact]
		public void TheStageDealsSevenPilesWithOnlyTheirTopCardsUpAndTheRestToTheDeck()
		{
			using var server = new TestServer();
			var d = Open(server);

			Assert.Equal("Harol", AppEnvironment.instance.getStageName());
			// 52 distinct value and suit pairs prove a full deck with no duplicate cards.
			Assert.Equal(52, Cards(d).Select(c => (c.CardValue, c.Suit)).Distinct().Count());
			for (int i = 0; i < 7; i++)
			{
				var pile = In(d, d.m_SolitaireCardPileGUI[i]);
				Assert.Equal(i + 1, pile.Length);
				// Exactly the pile's top card is face up, and none of the cards beneath it.
				Assert.Equal(new[] { Top(d, i) }, pile.Where(Up));
			}
			var deck = In(d, d.m_StockGUI);
			Assert.Equal(24, deck.Length);
			Assert.DoesNotContain(deck, Up);
			// Before any draw the waste is empty, so the stock pile reports no top card even
			// though it holds all 24 cards.
			Assert.Null(d.m_StockGUI.GetTopCard());
			Assert.False(d.m_WinScreen.activeSelf);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Theory]
		[InlineData(eCardValue.THREE, eCardsSuit.DIAMONDS, true)]
		[InlineData(eCardValue.THREE, eCardsSuit.CLOBS, false)]
		[InlineData(eCardValue.FIVE, eCardsSuit.HEARTS, false)]
		public void ACardDroppedOnAPileStaysThereOnlyOnTheOtherColourOneRankHigher(eCardValue value, eCardsSuit suit, bool legal)
		{
			using var server = new TestServer();
			var d = Open(server);
			// In this deal 2♠ is a pile top; the cases drop it on 3♦ (other colour, one higher),
			// 3♣ (same colour) and 5♥ (two ranks higher).
			var two = Find(d, eCardValue.TWO, eCardsSuit.SPADES);
			var target = Find(d, value, suit);
			int from = PileOf(d, two), to = PileOf(d, target);
			var start = two.transform.position;

			Drag(two, target);

			if (legal)
			{
				Assert.Equal(to, PileOf(d, two));
				Assert.Equal(two.SolitaireCard, d.m_SolitaireCardPileGUI[to].GetTopCard());
				// The card left on top of the source pile is turned face up.
				Assert.True(Up(Top(d, from)));
				// Cards cascade downward, so the moved card lies lower than the one it covers.
				Assert.True(two.transform.position.y < target.transform.position.y);
				Assert.Equal("1", Score(d));
			}
			else
			{
				Assert.Equal(from, PileOf(d, two));
				Assert.Equal(two.SolitaireCard, d.m_SolitaireCardPileGUI[from].GetTopCard());
				// A refused drop snaps the card back to its exact starting position.
				Assert.Equal(start, two.transform.position);
				Assert.Equal(target.SolitaireCard, d.m_SolitaireCardPileGUI[to].GetTopCard());
				// Nothing on the source pile was turned over.
				Assert.Equal(1, In(d, d.m_SolitaireCardPileGUI[from]).Count(Up));
			}
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void UndoTakesBackOnlyTheLastMoveAndTurnsTheUncoveredCardDownAgain()
		{
			using var server = new TestServer();
			var d = Open(server);
			var two = Find(d, eCardValue.TWO, eCardsSuit.SPADES);
			int from = PileOf(d, two);
			Drag(two, Find(d, eCardValue.THREE, eCardsSuit.DIAMONDS));
			var uncovered = Top(d, from);
			Assert.True(Up(uncovered));

			Click(d.m_UndoButton);
			Assert.Equal(from, PileOf(d, two));
			Assert.Equal(two.SolitaireCard, d.m_SolitaireCardPileGUI[from].GetTopCard());
			// Undo also turns back down the card the move had uncovered.
			Assert.False(Up(uncovered));

			// With no earlier move to take back, a second undo changes nothing.
			Click(d.m_UndoButton);
			Assert.Equal(from, PileOf(d, two));
			Assert.False(Up(uncovered));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TheDeckDealsOneCardAtATimeToTheWasteTurnsOverWhenUsedUpAndUndoesADraw()
		{
			using var server = new TestServer();
			var d = Open(server);
			var deck = In(d, d.m_StockGUI);

			Click(d.m_DeckButton);
			var first = d.GetCardGUI(d.m_StockGUI.GetTopCard());
			Assert.True(Up(first));
			// Undoing a draw returns the card face down to the deck and leaves the waste empty
			// again.
			Click(d.m_UndoButton);
			Assert.Null(d.m_StockGUI.GetTopCard());
			Assert.False(Up(first));

			// After the undo the deck holds all 24 cards again, so 24 clicks draw every one of
			// them face up.
			for (int i = 0; i < 24; i++) Click(d.m_DeckButton);
			Assert.All(deck, c => Assert.True(Up(c)));

			// One more click on the used-up deck turns the whole waste back into a face-down deck.
			Click(d.m_DeckButton);
			Assert.DoesNotContain(deck, Up);
			Assert.Null(d.m_StockGUI.GetTopCard());
			Assert.Equal(24, In(d, d.m_StockGUI).Length);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ATappedAceGoesToItsFoundationUndoTakesItBackAndACardWithoutAMoveStays()
		{
			using var server = new TestServer();
			var d = Open(server);
			var ace = Find(d, eCardValue.ACE, eCardsSuit.DIAMONDS);
			var queen = Find(d, eCardValue.QUEEN, eCardsSuit.CLOBS);
			var diamonds = d.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>().Single(f => f.m_eCardsSuit == eCardsSuit.DIAMONDS);

			Tap(ace);
			Assert.Same(diamonds, ace.CardPile);
			Assert.Equal(ace.SolitaireCard, diamonds.GetTopCard());
			// The card lines up horizontally with its foundation.
			Assert.Equal(diamonds.transform.position.x, ace.transform.position.x);
			Click(d.m_UndoButton);
			// A♦ was the top of the seventh pile, index 6, in this deal.
			Assert.Equal(6, PileOf(d, ace));
			Assert.Null(diamonds.GetTopCard());
			// The emptied foundation accepts the ace again.
			Assert.True(diamonds.IsLegalMove(ace.SolitaireCard));

			int pile = PileOf(d, queen);
			Tap(queen);
			// Q♣ has no legal move, so tapping it leaves it on its pile.
			Assert.Equal(pile, PileOf(d, queen));
			// After the ace's move and its undo, the score text reads 2.
			Assert.Equal("2", Score(d));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ACardAloneOnItsPileIsWhatAFingerAtItTouchesAndATapMovesIt()
		{
			using var server = new TestServer();
			var d = Open(server);
			var game = d.GetComponent<Solitaire>();
			SolitaireCardGUI card = null;
			// Play runs until some tableau pile holds exactly one card that has a legal move; the
			// lambda captures that card.
			Play(d, () => (card = Enumerable.Range(0, 7).Where(p => In(d, d.m_SolitaireCardPileGUI[p]).Length == 1).Select(p => Top(d, p))
				.FirstOrDefault(c => game.FindNextMove(c.SolitaireCard) != null)) != null);
			var from = card.CardPile;

			// A ray from the camera through the card's screen point must hit this card's collider
			// first, so nothing else covers it.
			Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(card.transform.position)), out var hit));
			Assert.Same(card.gameObject, hit.collider.gameObject);
			Tap(card);

			Assert.NotSame(from, card.CardPile);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void AStackOfThreeMovedByATapLiesOnItsNewPileCardByCard()
		{
			using var server = new TestServer();
			var d = Open(server);
			var game = d.GetComponent<Solitaire>();
			SolitaireCardGUI[] stack = null;
			// For each tableau pile, its face-up cards are ordered high to low. Play stops once
			// some pile has exactly three of them and the highest can go to another tableau pile.
			Play(d, () => (stack = d.m_SolitaireCardPileGUI.Select(p => In(d, p).Where(Up).OrderByDescending(c => c.CardValue).ToArray())
				.FirstOrDefault(s => s.Length == 3 && game.FindNextMove(s[0].SolitaireCard)?.GetPileType() == eCardPileType.PILE)) != null);
			var to = (SolitaireCardPileGUI)game.FindNextMove(stack[0].SolitaireCard);

			Tap(stack[0]);
			// Half a second lets the three-card move finish animating before positions are
			// checked.
			EngineLoop.RunSeconds(0.5f);

			Assert.All(stack, c => Assert.Same(to, c.CardPile));
			Assert.All(stack, c => Assert.Equal(to.transform.position.x, c.transform.position.x));
			// Each card lies below the one before it, in descending rank.
			Assert.True(stack[0].transform.position.y > stack[1].transform.position.y && stack[1].transform.position.y > stack[2].transform.position.y);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void OnceEveryPileCardIsUpTheGameCompletesItselfAndAfterTheWinDealsAgain()
		{
			using var server = new TestServer();
			var d = Open(server);
			// Play stops as soon as no tableau card is face down, leaving the rest to the game.
			Play(d, () => d.m_SolitaireCardPileGUI.All(p => In(d, p).All(Up)));
			int placed = Cards(d).Count(c => c.CardPile.GetPileType() == eCardPileType.FOUNDATION);
			// The foundations are not yet full, so any cards placed after this come from the game
			// itself.
			Assert.True(placed < 52);

			// The game places the remaining cards itself, allowing up to 20 seconds for the win
			// screen to appear.
			Assert.True(EngineLoop.RunUntil(() => d.m_WinScreen.activeSelf, 20f));
			Assert.Equal(52, Cards(d).Count(c => c.CardPile.GetPileType() == eCardPileType.FOUNDATION));
			Assert.All(d.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>(), f => Assert.True(f.IsFoundationComplete()));
			// The win screen shows the same figure as the score text.
			Assert.Equal(Score(d), d.m_WinMovesText.text);

			// The win screen hides itself within five seconds, and two more frames let the new
			// deal land.
			Assert.True(EngineLoop.RunUntil(() => !d.m_WinScreen.activeSelf, 5f));
			EngineLoop.RunFrames(2);
			Assert.Equal(28, d.m_SolitaireCardPileGUI.Sum(p => In(d, p).Length));
			Assert.Equal(24, In(d, d.m_StockGUI).Length);
			Assert.Equal("0", Score(d));
			TestServer.Run(0.5f);
			// The form is URL-decoded before the event name is matched; the report must carry
			// isGameWon=True.
			Assert.Contains(server.Requests, r => r.route == "metrics/report_event" && WebUtility.UrlDecode(r.form).Contains("event=solitairGame") && r.form.Contains("isGameWon=True"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void NewGameDealsAFreshTable()
		{
			using var server = new TestServer();
			var d = Open(server);
			Drag(Find(d, eCardValue.TWO, eCardsSuit.SPADES), Find(d, eCardValue.THREE, eCardsSuit.DIAMONDS));
			var before = d.m_SolitaireCardPileGUI.Select(p => p.GetTopCard()).ToArray();

			Click(d.m_NewGameButton);

			Assert.Equal(52, Cards(d).Length);
			Assert.Equal(Enumerable.Range(1, 7), d.m_SolitaireCardPileGUI.Select(p => In(d, p).Length));
			// The new deal's pile tops differ from those of the game that was left.
			Assert.NotEqual(before, d.m_SolitaireCardPileGUI.Select(p => p.GetTopCard()).ToArray());
			Assert.Equal("0", Score(d));
			// Undo right after a new deal does not disturb the fresh table.
			Click(d.m_UndoButton);
			Assert.Equal(Enumerable.Range(1, 7), d.m_SolitaireCardPileGUI.Select(p => In(d, p).Length));
			TestServer.Run(0.5f);
			// Leaving a game unfinished reports it with isGameWon=False.
			Assert.Contains(server.Requests, r => r.route == "metrics/report_event" && r.form.Contains("event=solitairGame") && r.form.Contains("isGameWon=False"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TheMoreGamesButtonOpensTheSolitairesMoreGamesScreen()
		{
			using var images = new AdsTests.ImageHost();
			using var server = new TestServer();
			// The fetch_more_games route is answered from the image host, so the screen has tiles
			// to show.
			server.On("fetch_more_games", AdsTests.MoreGames(images));
			var d = Open(server);
			TestServer.Run(1f);

			Click(d.m_MoreGamesButton);
			// Waits up to five seconds of game time, in 0.1-second server steps, for the screen to
			// appear.
			float end = Time.time + 5f;
			while (Object.FindObjectOfType<MoreGamesScreen>() == null && Time.time < end) TestServer.Run(0.1f);

			var screen = Object.FindObjectOfType<MoreGamesScreen>();
			// The name prefix shows that the solitaire variant of the screen was opened.
			Assert.StartsWith("MoreGamesScreenSolitaire", screen.name);
			Assert.Equal(3, screen.graphicsLayer.GetComponentsInChildren<MoreGamesTile>().Length);
			Assert.Empty(EngineLoop.Exceptions);
		}

		// ---- the rules beneath ----

		[Theory]
		[InlineData(eCardValue.EIGHT, eCardsColor.BLACK, eCardValue.SEVEN, eCardsColor.RED, true)]
		[InlineData(eCardValue.EIGHT, eCardsColor.RED, eCardValue.SEVEN, eCardsColor.BLACK, true)]
		[InlineData(eCardValue.EIGHT, eCardsColor.RED, eCardValue.SEVEN, eCardsColor.RED, false)]
		[InlineData(eCardValue.EIGHT, eCardsColor.BLACK, eCardValue.SIX, eCardsColor.RED, false)]
		[InlineData(eCardValue.EIGHT, eCardsColor.BLACK, eCardValue.NINE, eCardsColor.RED, false)]
		[InlineData(eCardValue.NONE, eCardsColor.BLACK, eCardValue.KING, eCardsColor.RED, true)]
		[InlineData(eCardValue.NONE, eCardsColor.BLACK, eCardValue.QUEEN, eCardsColor.RED, false)]
		[InlineData(eCardValue.ACE, eCardsColor.BLACK, eCardValue.KING, eCardsColor.RED, false)]
		public void APileTakesTheOtherColourOneRankLowerAndWhenEmptyOnlyAKing(eCardValue top, eCardsColor topColour, eCardValue card, eCardsColor colour, bool legal)
		{
			var pile = new SolitaireCardPile();
			// NONE stands for an empty pile. The top card is hearts or spades and the moving card
			// diamonds or clubs, so only colour and rank decide the case.
			if (top != eCardValue.NONE) pile.AttachCardToPile(new SolitaireCard(topColour, topColour == eCardsColor.RED ? eCardsSuit.HEARTS : eCardsSuit.SPADES, top));
			var moving = new SolitaireCard(colour, colour == eCardsColor.RED ? eCardsSuit.DIAMONDS : eCardsSuit.CLOBS, card);
			Assert.Equal(legal, pile.IsLegalMove(moving));
		}

		[Theory]
		[InlineData(0, eCardValue.ACE, eCardsSuit.HEARTS, true)]
		[InlineData(0, eCardValue.ACE, eCardsSuit.DIAMONDS, false)]
		[InlineData(0, eCardValue.TWO, eCardsSuit.HEARTS, false)]
		[InlineData(1, eCardValue.TWO, eCardsSuit.HEARTS, true)]
		[InlineData(2, eCardValue.TWO, eCardsSuit.HEARTS, false)]
		[InlineData(12, eCardValue.KING, eCardsSuit.HEARTS, true)]
		public void AFoundationTakesItsSuitFromTheAceUp(int held, eCardValue card, eCardsSuit suit, bool legal)
		{
			var foundation = new Foundation(eCardsSuit.HEARTS);
			// Ranks are built by casting 1..held to eCardValue, so held counts cards from the ace
			// up.
			for (int v = 1; v <= held; v++) foundation.AttachCardToPile(new SolitaireCard(eCardsColor.RED, eCardsSuit.HEARTS, (eCardValue)v));
			Assert.Equal(legal, foundation.IsLegalMove(new SolitaireCard(eCardsColor.RED, suit, card)));
		}

		[Fact]
		public void AFoundationCompletesWithItsKingAndGivesBackItsTopCard()
		{
			var foundation = new Foundation(eCardsSuit.SPADES);
			for (int v = 1; v <= 13; v++) foundation.AttachCardToPile(new SolitaireCard(eCardsColor.BLACK, eCardsSuit.SPADES, (eCardValue)v));
			Assert.True(foundation.IsFoundationComplete());

			var king = foundation.GetTopCard();
			// Detaching returns the same card instance, after which the foundation is no longer
			// complete.
			Assert.Same(king, foundation.DetachCardFromPile(king));
			Assert.False(foundation.IsFoundationComplete());
			// With the king removed, the foundation takes it back as a legal move.
			Assert.True(foundation.IsLegalMove(king));
		}
	}
}
