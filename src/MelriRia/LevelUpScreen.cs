/**
 * This screen displays level up message
 */
using UnityEngine;

namespace MelriRia
{
    /**
     * When player level is updated this screen is displayed with Construct
     */
    [RequireComponent(typeof(Screen))]
    public class LevelUpScreen : AbstarctLevelUpScreen
    {

        public int displayedLevelProp {
            get { return displayedLevel; }
            set { displayedLevel = value; }
        }

        /// <summary>
        /// DisplayWinAnimation's LongTweenProperty drives this property by name, so renaming it
        /// breaks the count-up. Each tween step rewrites bonusText.
        /// </summary>
        public long displayedBonusAmountProp {
            get { return displayedBonusAmount; }
            set { 
                bonusText.text = Tools.getNumericFormatString (value);
                displayedBonusAmount = value; 
            }
        }

        public tk2dUIItem screenButton;
        public tk2dUIItem closeButton;

        public tk2dTextMesh levelText;
        public tk2dTextMesh bonusText;
        public tk2dTextMesh betUnlockedText;
        public GameObject star;
        public GameObject particleEffect;

        /// <summary>
        /// Construct sets these directly, bypassing the property setters, so bonusText is not
        /// updated until the tween's first step.
        /// </summary>
        int displayedLevel;
        long displayedBonusAmount;

        /// <summary>
        /// Set by the count-up tween's completion callback. It decides whether a press skips the
        /// count-up or closes the screen.
        /// </summary>
        bool isCountedUp = false;
        GoTween countUpTween;
                    
        // Use this for initialization
        void Start ()
        {
            screen = GetComponent<Screen> ();
            // Both buttons lead to onClose, so a tap on the screen behaves like the close button.
            screenButton.OnClick += onClose;
            closeButton.OnClick += onClose;
        }
        /**
         * User pressed anywhere on the screen
         */
        private void onClose ()
        {
            // A press while counting jumps the count-up to its end, and a later press closes the
            // screen. countUpTween is created in Construct, so a press before Construct has no
            // tween to complete.
            if (!isCountedUp) {
                countUpTween.complete ();
            } else {
                if (particleEffect != null) {
                    particleEffect.GetComponent<ParticleSystem>().Stop();		
                    // Unparented after emission stops, so it no longer follows this screen's
                    // transform.
                    particleEffect.transform.parent = null;
                }

                screen.Close (() => onCloseCallback ());
            }
        }

        public override void Construct (int newLevel, long bonusAmount, AbstarctLevelUpScreen.OnClose onCloseCallback)
        {
            this.newLevel = newLevel;
            this.bonusAmount = bonusAmount;
            this.onCloseCallback = onCloseCallback;
            this.displayedBonusAmount = 0;
            // The level is shown as one below the new level, and the tween counts the bonus up
            // from 0 to bonusAmount.
            this.displayedLevel = newLevel - 1;
            levelText.text = newLevel.ToString();
            DisplayWinAnimation ();
            
            // The unlock line shows only for levels with a bet unlock. It is filled from the
            // localized template with the formatted max bet for the new level.
            if( LevelComponent.hasBetUnlock( newLevel )){
                betUnlockedText.GetComponent<Renderer>().enabled = true;
                betUnlockedText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Level_Up_Screen.Bet_Unlock"), Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel( newLevel )));
            } else {
                betUnlockedText.GetComponent<Renderer>().enabled = false;
            }
        }

        /** Displays the bonus won with a win "count up" animation */
        private void DisplayWinAnimation ()
        {
            GoTweenConfig winLabelCountUpConfig = new GoTweenConfig ();
            winLabelCountUpConfig.setEaseType (GoEaseType.ExpoInOut);
            LongTweenProperty lWinLabelCountUpProperty = new LongTweenProperty ("displayedBonusAmountProp", bonusAmount);
            winLabelCountUpConfig.addTweenProperty (lWinLabelCountUpProperty);
            // Runs for 3 s with ExpoInOut easing. The callback sets isCountedUp so that the next
            // onClose closes the screen.
            countUpTween = new GoTween(this, 3f, winLabelCountUpConfig, c => isCountedUp = true);		
            Go.addTween (countUpTween);
        }
    }

}
