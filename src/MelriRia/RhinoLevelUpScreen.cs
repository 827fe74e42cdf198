/*
 * Shows a level-up popup with the new level, its bonus and, when the level unlocks a higher bet, a
 * max-bet panel. Construct must run before the display properties are set because it caches the
 * text components they write to; Start then wires both buttons to close the screen and run the
 * stored callback.
 */
using UnityEngine;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class RhinoLevelUpScreen : AbstarctLevelUpScreen {

        public tk2dUIItem screenButton;
        public tk2dUIItem closeButton;
        private ITextComponent levelDisplay;
        private ITextComponent rewardDisplay;
        public GameObject levelTextObject;
        public GameObject rewardTextObject;
        public GameObject maxBetObject;
        public GameObject rewardPlaceHolder;
        private GameObject maxBetUI;
        private GameObject rewardUI;

        public GameObject atmosphereParticleEffect;

        private int _displayedLevel;
        /// <summary>
        /// Stores a zero-based value and shows it plus one; Construct passes newLevel - 1, so
        /// newLevel 10 stores 9 and displays "10".
        /// </summary>
        public int displayedLevelProp {
            get {
                return _displayedLevel;
            }
            set {
                _displayedLevel = value;
                levelDisplay.text = Tools.getNumericFormatString(value + 1);
            }
        }
       
        private long _displayedBonusAmount;
        public long displayedBonusAmountProp {
            get {
                return _displayedBonusAmount;
            }
            set {
                rewardDisplay.text = Tools.getNumericFormatString(value);
                _displayedBonusAmount = value;
            }
        }

        private void OnDestroy() {
            atmosphereParticleEffect = null;
        }

        void Start () {
            screen = GetComponent<Screen>();
            screenButton.OnClick += onClose;
            closeButton.OnClick += onClose;
        }

        /// <summary>
        /// The stored callback runs only once the Screen has finished closing.
        /// </summary>
        void onClose() {
            this.screen.Close(() => {
                this.onCloseCallback();
            });
        }

        public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback) {
            this.initTextAndUIMembers();
            this.newLevel = newLevel;
            this.bonusAmount = bonusAmount;
            this.onCloseCallback = onCloseCallback;
            this.displayedBonusAmountProp = bonusAmount;
            this.displayedLevelProp = newLevel - 1;

            if ( LevelComponent.hasBetUnlock( newLevel ) == false ) {
                this.removeNewMaxBetUI();
            }             
        }

        /// <summary>
        /// Hides the whole max-bet group and moves the reward group to the placeholder's world
        /// position to fill the gap.
        /// </summary>
        private void removeNewMaxBetUI() {
            this.maxBetUI.SetActive(false);
            this.rewardUI.transform.position = this.rewardPlaceHolder.transform.position;
        }

        private void initTextAndUIMembers() {
            this.levelDisplay = (ITextComponent) levelTextObject.GetComponent(typeof(ITextComponent));
            this.rewardDisplay = (ITextComponent)rewardTextObject.GetComponent(typeof(ITextComponent));
            // Both groups are taken as the parents of the given objects, so hiding or moving them
            // affects their siblings too.
            this.maxBetUI = this.maxBetObject.gameObject.transform.parent.gameObject;
            this.rewardUI = this.rewardDisplay.gameObject.transform.parent.gameObject;
        }
    }
}
