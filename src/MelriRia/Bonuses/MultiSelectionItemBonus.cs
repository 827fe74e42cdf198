/*
 * Runs a pick bonus in which the player keeps tapping tiles until an end outcome appears.
 * StartBonus gathers the child tiles, asks a results generator for an outcome list sized to the
 * tile count, turns it into a queue of ItemData with an END entry at the back, and shows and
 * enables every tile. Each accepted press dequeues the next outcome, whichever tile was tapped,
 * and that tile only displays it: score outcomes add to an animated running total, x2 turns the
 * other tiles gold and switches labels to x2 form, shuffle re-enables all tiles one by one, and
 * end closes the screen and reports back. m_IsProcessingItem blocks presses while an outcome is
 * still being handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GoKit;


namespace MelriRia.Bonuses
{
    /// <summary>
    /// Bonus in which user selects item from a list of items, each of them symbolizes an event.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class MultiSelectionItemBonus : AbstractBonus
    {
        /// <summary>
        /// Once item finished shuffle animation - <c>k_TIME_DELAY_AFTER_SHUFFLE_ANIMATION_TO_CHANGE_ITEM_SPRITE</c> seconds will be passed before shuffle animation will change item image
        /// </summary>
        public const float k_TIME_DELAY_AFTER_SHUFFLE_ANIMATION_TO_CHANGE_ITEM_SPRITE           = 0.5f;
        /// <summary>
        /// Once item pressed - <c>k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED</c> seconds will be passed before the item will be handled (If shuffle pressed - animation will start, if score assigned to the item it will be added to coundown)
        /// </summary>
        public const float k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED                                  = 0.2f;

        /// <summary>
        /// One queued outcome; itemValue carries the score for ITEM_SCORE and is 0 for every other
        /// type.
        /// </summary>
        private class ItemData
        {
            public CommonMultiSelectionBonusItem.e_CommonBonusItemType itemType;
            public int itemValue;

            public ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType type, int value)
            {
                itemType = type;
                itemValue = value;
            }
        }

        public int                                                                             minScoreValue                                = 25;

        public AudioClip                                                                       a_background                                 = null;
        public AudioClip                                                                       a_item_pressed_1                             = null;
        public AudioClip                                                                       a_item_pressed_2                             = null;
        public AudioClip                                                                       a_item_pressed_3                             = null;
        public AudioClip                                                                       a_item_score_received                        = null;
        public AudioClip                                                                       a_item_shuffle_received                      = null;
        public AudioClip                                                                       a_item_x2_received                           = null;
        public AudioClip                                                                       a_item_end_received                          = null;
        public AudioClip                                                                       a_shuffle_duration                           = null;

        /// <summary>
        /// The amount passed to StartBonus; endGame hands this value to the end callback.
        /// </summary>
        private int                                                                            m_CurrentBonusAmount                         = 0;
        private List<CommonMultiSelectionBonusItem>                                            m_Items                                      = null;
        public List<int>                                                                       o_possibleWinAmounts                         = null;                       
        /// <summary>
        /// Outcomes in the order they will be revealed, consumed one per accepted press.
        /// </summary>
        private Queue<ItemData>                                                                m_GameResult                                 = null;
        /// <summary>
        /// Once set by an x2 outcome it stays set for the rest of the bonus, affecting score labels
        /// and the sprites of re-enabled tiles.
        /// </summary>
        private bool                                                                           m_IsX2Active                                 = false;
        /// <summary>
        /// Lock that makes OnItemPressed ignore taps; each outcome routine decides when to release
        /// it, and the end routine never does.
        /// </summary>
        private bool                                                                           m_IsProcessingItem                           = false;
        private Screen                                                                         m_Screen                                     = null;
        private System.Action<int>                                                             m_OnBonusEnd                                 = null;
        /// <summary>
        /// Running total of score outcomes, which the on-screen counter animates towards.
        /// </summary>
        private int                                                                            m_WonAmount                                  = 0;

        public GameObject scoreTextObject;
        private ITextComponent scoreText;

        #region Main
        void Start()
        {
            scoreText = scoreTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
            // RequireComponent guarantees a Screen on this object, which endGame later closes.
            m_Screen = gameObject.GetComponent<Screen>();
        }

        private void initGame()
        {
            // Tiles start hidden and subscribed; startGame makes them visible once the result
            // queue is ready.
            m_Items = GetComponentsInChildren<CommonMultiSelectionBonusItem>().ToList();

            foreach (CommonMultiSelectionBonusItem item in m_Items)
            {
                item.gameObject.SetActive(false);
                item.onItemPressed += OnItemPressed;
            }

            SoundManager.sharedManager().crossInBackgroundMusic(a_background);
        }

        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            m_CurrentBonusAmount = scoreAmount;
            // initGame must run before the generator call because the tile count it collects is
            // passed in.
            initGame();
            m_OnBonusEnd = onBonusEnd;

            UnlimitedLengthWithInventoryBonusResultsGenerator resultsGenerator = (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
            List<BonusResultEntry> result = resultsGenerator.GenerateBonusResultWithX2Item(scoreAmount, o_possibleWinAmounts, m_Items.Count);

            Queue<ItemData> gameResult = new Queue<ItemData>();
            for (int i = 0; i < result.Count; i++)
            {
                BonusResultEntry entry = result[i];

                // Decimal entries become score outcomes; enum entries map AGAIN to shuffle and X2
                // to x2, and any other enum value is dropped. For example, a result of 50, AGAIN,
                // 25 becomes SCORE 50, SHUFFLE, SCORE 25, then END.
                if (entry.EntryType == BonusEntryType.DecimalValue)
                {
                    gameResult.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SCORE, (int)entry.EntryValue));
                }
                else if (entry.EntryType == BonusEntryType.EnumValue)
                {
                    if ((int)entry.EntryValue == (int)UnlimitedLengthEnum.AGAIN)
                    {
                        gameResult.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SHUFFLE, 0));
                    }
                    else if ((int)entry.EntryValue == (int)UnlimitedLengthEnum.X2)
                    {
                        gameResult.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_X2, 0));
                    }
                }
            }

            // Appending END last means the bonus finishes when the generated outcomes run out.
            gameResult.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_END, 0));

            startGameWithResult(gameResult);
        }

        private void OnItemPressed(CommonMultiSelectionBonusItem item)
        {
            if (m_IsProcessingItem)
            {
                return;
            }

            playItemPressedEffect();
            m_IsProcessingItem = true;

            // The outcome depends only on queue order, not on which tile was pressed.
            ItemData itemData = m_GameResult.Dequeue();

            switch (itemData.itemType)
            {
                case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_END:
                    StartCoroutine(processItemEndPressed(item));
                    break;
                case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SCORE:
                    item.SetItemValue(itemData.itemValue);
                    StartCoroutine(processItemScorePressed(item));
                    break;
                case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SHUFFLE:
                    StartCoroutine(processItemShufflePressed(item));
                    break;
                case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_X2:
                    StartCoroutine(processItemX2Pressed(item));
                    break;
            }
        }

        private void playItemPressedEffect()
        {
            System.Random random = new System.Random();
            // Next(0, 3) returns 0, 1 or 2, so one of the three press sounds is picked.
            int randomValue = random.Next(0, 3);

            switch (randomValue)
            {
                case 0:
                    SoundManager.sharedManager().playEffect(a_item_pressed_1);
                    break;
                case 1:
                    SoundManager.sharedManager().playEffect(a_item_pressed_2);
                    break;
                case 2:
                    SoundManager.sharedManager().playEffect(a_item_pressed_3);
                    break;
            }
        }

        private IEnumerator processItemScorePressed(CommonMultiSelectionBonusItem item )
        {
            item.ShowNormalSelected();
            item.Disable();
            // The lock is released before the reveal delay, so another tile can be tapped while
            // this score is still animating.
            onItemFinishProcessing();

            yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);

            SoundManager.sharedManager().playEffect(a_item_score_received);
            item.ShowWin(m_IsX2Active);
            addToScore(item.GetScore());

            yield return new WaitForSeconds(1f);
        }

        private IEnumerator processItemEndPressed(CommonMultiSelectionBonusItem item)
        {
            item.ShowEndSelected();
            item.Disable();
            
            // End keeps the lock held, so no further taps are handled during the 2.2 seconds
            // before the screen closes.
            yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);
            
            SoundManager.sharedManager().playEffect(a_item_end_received);
            
            yield return new WaitForSeconds(2f);
            
            endGame();
        }

        private IEnumerator processItemX2Pressed(CommonMultiSelectionBonusItem item)
        {
            // Set before the tiles turn gold so that later score labels and shuffles already see
            // x2 mode.
            m_IsX2Active = true;
            item.ShowX2Selected();
            item.Disable();
            
            SoundManager.sharedManager().playEffect(a_item_x2_received);
            
            // Waiting for the whole gold change keeps taps blocked for about 1.2 seconds, until
            // the tiles are back at full size.
            yield return StartCoroutine(changeAllItemsToX2Items());
            
            onItemFinishProcessing();
        }
        
        private IEnumerator changeAllItemsToX2Items()
        {
            yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);
            foreach (CommonMultiSelectionBonusItem item in m_Items)
            {
                // Tiles already picked keep their pressed sprite and are not turned gold.
                if (!item.isSelected())
                {
                    item.AnimateChangeToGold(null);
                }
            }
            
            yield return new WaitForSeconds(1f);
        }

        private IEnumerator processItemShufflePressed(CommonMultiSelectionBonusItem item)
        {
            item.ShowShuffleSelected();
            item.Disable();
           
            yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);

            SoundManager.sharedManager().playEffect(a_item_shuffle_received);

            yield return new WaitForSeconds(1f);

            // The shuffle is started but not awaited, so taps are accepted again while tiles are
            // still being re-enabled.
            StartCoroutine(shuffle());
            onItemFinishProcessing();
        }

        private void startGameWithResult(Queue<ItemData> bonusGameResult)
        {
            m_GameResult = bonusGameResult;

            startGame();
        }

        private void onItemFinishProcessing()
        {
            m_IsProcessingItem = false;
        }

        private void addToScore(int score)
        {
            m_WonAmount += score;         
            // Stops the previous counter tween so two tweens do not both write the displayed value
            // when scores arrive close together.
            Go.killAllTweensWithTarget(this);

            GoTweenConfig tweenConfig = new GoTweenConfig();
            // GoKit looks the property up by its name string, so the displayedScoreProp property
            // must keep that name and stay public. For example, with 50 won and a new score of 25,
            // the label counts from its current value up to 75 over one second.
            tweenConfig.setEaseType(GoEaseType.ExpoInOut).addTweenProperty(new IntTweenProperty("displayedScoreProp", m_WonAmount, false));
            
            GoTween tween = new GoTween(this, 1.0f, tweenConfig,
                                        (tween_running) =>
                                        {
                                          // Sets the backing field to the exact total once the
                                          // tween has finished.
                                          displayedScore = m_WonAmount;
                                        });
            
            Go.addTween(tween);
        }

        private void startGame()
        {
            // At the beginning of bonus - show all items and make them all available.
            foreach(CommonMultiSelectionBonusItem item in m_Items)
            {
                item.gameObject.SetActive(true);
                item.Enable();
            } 
        }

        private void endGame()
        {
            SoundManager.sharedManager().crossInSpinSound();

            // The end callback runs only after the screen has finished closing, and receives the
            // starting amount rather than m_WonAmount.
            m_Screen.Close(() =>
                      {
                          m_OnBonusEnd(m_CurrentBonusAmount);
                      });
        }

        private IEnumerator shuffle()
        {
            foreach (CommonMultiSelectionBonusItem item in m_Items)
            {
                animateItemShuffle(item);
                // Staggers the tiles 0.3 seconds apart; with six tiles, the last one starts at 1.5
                // seconds and is enabled at 2.0 seconds.
                yield return new WaitForSeconds(0.3f);
            }
        }

        private void animateItemShuffle(CommonMultiSelectionBonusItem item)
        {
            StartCoroutine(animateItemShuffleRoutine(item));
        }

        private IEnumerator animateItemShuffleRoutine(CommonMultiSelectionBonusItem item)
        {
            item.PlayAnimation();

            yield return new WaitForSeconds(k_TIME_DELAY_AFTER_SHUFFLE_ANIMATION_TO_CHANGE_ITEM_SPRITE);
            // Enable also clears the selected flag, so previously picked tiles become pickable
            // again after a shuffle.
            item.Enable();

            if (m_IsX2Active)
            {
                // Re-enabled tiles in x2 mode show the gold static sprite and then use gold_
                // sprites when picked.
                item.ShowGoldStatic();
            }
        }
        #endregion

        #region publicAPI
        /// <summary>
        /// Target of the counter tween; each set writes the backing field and refreshes the label
        /// through Tools.getNumericFormatString.
        /// </summary>
        public int displayedScoreProp
        {
            get
            {
                return displayedScore;
            }
            set
            {
                displayedScore       = value;
                scoreText.text       = Tools.getNumericFormatString(value);
            }
        }

        private int displayedScore = 0;
        #endregion
    }
}
