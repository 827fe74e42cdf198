/*
 * Runs one item-picking bonus round. StartBonus gets the result generator and the animator from
 * the same object, wires the child items' presses to OnItemPressed, queues the generated results
 * and plays the start animation. Each accepted press dequeues one result for the animator. Once
 * the queue is empty, the game-over animation plays, the screen closes and onBonusEnd receives the
 * starting score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriRia.Bonuses {
    [RequireComponent(typeof(Screen))]
    public class ItemSelectionBonus : AbstractBonus {
        public AudioClip a_background;
        public IResultGeneretorComponent resultGenrator;
        Queue<BonusResultEntry> results;
        IItemSelectionAnimationComponent itemSelectionAnimator;

        List<ItemSelectionBonusItem> itemSelectionBonusItems;
        /// <summary>
        /// Blocks further presses while the animator plays one pick; currentBonusActionDone clears
        /// it.
        /// </summary>
        bool inAnimation = false;
        Screen parentScreen;
        Action<int> onBonusEnd;
        int initialScore = 0;

        /// <summary>
        /// Keeps the full generated sequence after the queue is drained; the bucket animator reads
        /// its last entry.
        /// </summary>
        public List<BonusResultEntry> resultsAsList { get; private set; }
        
        
        void Start() {
            this.parentScreen = GetComponent<Screen>();
        }
        void initGame() {
            // добавляем реакцию на тыканье
            itemSelectionBonusItems = GetComponentsInChildren<ItemSelectionBonusItem>().ToList();
            foreach(var item in itemSelectionBonusItems) {
                item.gameObject.SetActive(false);
                item.onItemPressed += OnItemPressed;
            }
            SoundManager.sharedManager().crossInBackgroundMusic(a_background);

        }
        int _resultScore = 0; 
        public int resultScore {
            private set {
                _resultScore = value;
            }
            get {
                return _resultScore;
            }
        }
        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd) {
            initialScore = scoreAmount;
            resultScore = scoreAmount;
            this.resultGenrator = (IResultGeneretorComponent)GetComponent(typeof(IResultGeneretorComponent));
            this.itemSelectionAnimator = (IItemSelectionAnimationComponent)GetComponent(typeof(IItemSelectionAnimationComponent));
            // initGame deactivates the items before the animator's init, and both animators shown
            // here reactivate them in init, so this order sets their final state.
            this.initGame();
            this.itemSelectionAnimator.init();
            this.onBonusEnd = onBonusEnd;
            this.resultsAsList = this.resultGenrator.generate(scoreAmount);
            this.results = new Queue<BonusResultEntry>(this.resultsAsList);
            this.startGame();
        }

        void OnItemPressed(ItemSelectionBonusItem item) {
            // Presses are ignored while a pick animates or after every result has been used, so
            // each result is consumed exactly once.
            if (inAnimation || results.Count == 0) {
                return;
            }

            inAnimation = true;
            
            this.itemSelectionAnimator.animateAction(results.Dequeue(), item, this.currentBonusActionDone);
        }
        void startGame() {
            this.itemSelectionAnimator.PlayGameStartAnimation(() => {});
        }
        void endGame() {
            this.itemSelectionAnimator.playGameOverAnimation(() => {
                SoundManager.sharedManager().crossInSpinSound();
                // The callback gets initialScore, the amount handed to StartBonus.
                parentScreen.Close(() => {this.onBonusEnd(initialScore);});
            });
        }

        void currentBonusActionDone() {
            //after the current bonus action is completed 
            //check if we should end game
            if (results.Count == 0) {
                this.endGame();
            }

            inAnimation = false;
        }   
    }
}
