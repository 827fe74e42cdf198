/*
 * Counts a big win up on screen and, for mega or ultra wins, switches to a mega presentation
 * halfway. Construct stores type, amount and tag; Start zeroes the text and starts a looping coin
 * sound; Show starts a linear count tween. When that tween ends, a big win shows the final amount,
 * while other types go through changeToMega and the public OnMegaWinAnimationComplete counts the
 * rest. The close button first skips a running tween to its end and, once the final amount is
 * shown, stops sound and effects and closes the screen.
 */
using UnityEngine;
using System;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class WinBigScreen : MonoBehaviour, IBigWinScreen
    {
        public tk2dUIItem m_CloseButton;
        public tk2dTextMesh m_WinAmountLayer;
        public GameObject fallingCoinsEffect;
        public GameObject rubyRain;
        public GameObject leftTopFirework;
        public GameObject rightTopFirework;

        private Screen screen;
        /// <summary>
        /// Set only by the two completion handlers; onClose uses it to choose between skipping
        /// ahead and closing.
        /// </summary>
        private bool finalAmountShown = false;
        /// <summary>
        /// True from changeToMega until OnMegaWinAnimationComplete, during which onClose does
        /// nothing.
        /// </summary>
        private bool currentlyInMegaWinTransition = false;
        private float _displayedWin;
        /// <summary>
        /// Each tween step writes through this setter, so the text always matches the tweened
        /// value; the tweens find it by the name "displayedWinProp".
        /// </summary>
        public float displayedWinProp
        {
            get
            {
                return _displayedWin;
            }
            set
            {
                _displayedWin = value;
                m_WinAmountLayer.text = Tools.getNumericFormatString(_displayedWin);
            }
        }

        private System.Action onScreenClose;
        private GoTween bigWinTween;
        private GoTween megaWinTween;

        public AudioClip changeToMegaSound;
        public AudioClip fireworkSound;

        private AudioSource looped_sound;

        public Animator bigWinAnimator;

        private string resourceRequestTag;
        private BIG_WIN_TYPE bigWinType;
        private float winAmount;

        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.bigWinType = bigWinType;
            this.winAmount = winAmount;
        }

        void Start()
        {
            this.screen = GetComponent<Screen>();
            m_CloseButton.OnClick += onClose;
            m_WinAmountLayer.text = "0";

            SoundManager.sharedManager().stopSpinSound();
            this.looped_sound = SoundManager.sharedManager().playEffectFromClip(ResourceManager.sharedManager.LoadSound("Big-win-coins-looped", resourceRequestTag));
            // The returned source is kept and set to loop; it is later paused, resumed, re-pitched
            // and stopped through this handle.
            this.looped_sound.loop = true;

        }

        /// <summary>
        /// A mega or ultra win of 1000 counts to 500 over 4 s here, then OnMegaWinAnimationComplete
        /// counts from 500 to 1000 over 5 s; a big win counts straight to 1000.
        /// </summary>
        public void Show(System.Action onScreenClose)
        {
            this.onScreenClose = onScreenClose;
            float tweenTime = 4.0f;
            float targetAmount = this.winAmount;
            if (this.bigWinType == BIG_WIN_TYPE.MEGA_WIN || this.bigWinType == BIG_WIN_TYPE.ULTRA_WIN)
            {
                targetAmount /= 2.0f;
            }

            GoTweenConfig bigWinConfig = new GoTweenConfig();
            bigWinConfig.setEaseType(GoEaseType.Linear);
            bigWinConfig.addTweenProperty(new FloatTweenProperty("displayedWinProp", targetAmount));
            bigWinTween = new GoTween(this, tweenTime, bigWinConfig, this.onBigTweenComplete);
            Go.addTween(bigWinTween);

        }

        private void changeToMega()
        {
            SoundManager.sharedManager().playEffect(changeToMegaSound);

            currentlyInMegaWinTransition = true;
            this.bigWinAnimator.SetTrigger("goto_mega");
            // The coin loop pauses during the transition, and OnMegaWinAnimationComplete resumes
            // it.
            this.looped_sound.Pause();
            rubyRain.gameObject.SetActive(true);
            rubyRain.GetComponent<ParticleSystem>().Play();
        }

        public void OnMegaWinAnimationComplete()
        {
            currentlyInMegaWinTransition = false;

            leftTopFirework.GetComponent<ParticleSystem>().Play();
            rightTopFirework.GetComponent<ParticleSystem>().Play();
            SoundManager.sharedManager().playEffect(fireworkSound);
            this.looped_sound.Play();
            // Raises the pitch by 0.1, for example from 1.0 to 1.1, for the mega count.
            this.looped_sound.pitch += 0.1f;

            GoTweenConfig megaWinConfig = new GoTweenConfig();
            megaWinConfig.setEaseType(GoEaseType.Linear);
            megaWinConfig.addTweenProperty(new FloatTweenProperty("displayedWinProp", this.winAmount));
            megaWinTween = new GoTween(this, 5.0f, megaWinConfig, this.onMegaTweenComplete);
            Go.addTween(megaWinTween);
        }

        public void OnMiddleOfChangeFromBigWinToMegaWin()
        {
            // change color to red
            m_WinAmountLayer.color = new Color(0.8235294f, 0x42 / (float)0xff, 0x42 / (float)0xff);
        }

        private void StopRainSystems()
        {
            // Unity's bool and null checks skip an effect that is unassigned or destroyed;
            // detaching a stopped system lets its particles finish apart from this screen.
            if ((bool)this.rubyRain)
            {
                this.rubyRain.GetComponent<ParticleSystem>().Stop();
                rubyRain.transform.parent = null;
            }
            if ( this.fallingCoinsEffect != null )
            {
                this.fallingCoinsEffect.GetComponent<ParticleSystem>().Stop();
                fallingCoinsEffect.transform.parent = null;
            }
        }

        private void onClose()
        {
            if ( this.currentlyInMegaWinTransition == true )
            {
                //prevent the close button from doing anything if currently inside the mega win tween animation, otherwise we will have weird overlapping audiotracks
                return;
            }
            // The loop is stopped on every accepted press, including a press that only skips
            // ahead.
            if (this.looped_sound)
            {
                this.looped_sound.Stop();
            }

            if (this.finalAmountShown == true)
            {
                if (this.megaWinTween != null)
                {
                    this.megaWinTween.destroy();
                }
                if (this.bigWinTween != null)
                {
                    this.bigWinTween.destroy();
                }

                this.StopRainSystems();

                if (this.looped_sound)
                {
                    SoundManager.sharedManager().StopEffect(this.looped_sound);
                }

                SoundManager.sharedManager().playSpinSound();

                this.screen.Close(() =>
                {
                    onScreenClose();
                });
            }
            else
            {
                // move to the end...
                if (this.bigWinTween.state == GoTweenState.Running)
                {
                    // A running big tween is completed first; the mega tween is considered only
                    // when the big one is not running.
                    this.bigWinTween.complete();
                }
                else if (this.megaWinTween != null)
                {
                    if (this.megaWinTween.state == GoTweenState.Running)
                    {
                        this.megaWinTween.complete();
                    }
                }
            }
        }

        void Update()
        {

        }

        /// <summary>
        /// For a big win this is the end: the ruby rain, used only on the mega path, is destroyed
        /// and the exact amount is set. Any other type begins the mega transition instead.
        /// </summary>
        void onBigTweenComplete(AbstractGoTween tween)
        {
            if (this.bigWinType == BIG_WIN_TYPE.BIG_WIN)
            {
                Destroy(this.rubyRain);
                finalAmountShown = true;
                displayedWinProp = this.winAmount;

                if (this.looped_sound)
                {
                    this.looped_sound.Stop();
                }
                this.StopRainSystems();
            }
            else
            {
                this.changeToMega();
            }
        }

        /// <summary>
        /// Sets the exact final amount, stops the sound and rain, and plays the fireworks again.
        /// </summary>
        void onMegaTweenComplete(AbstractGoTween tween)
        {
            finalAmountShown = true;
            displayedWinProp = this.winAmount;

            if (this.looped_sound)
            {
                this.looped_sound.Stop();
            }
            this.StopRainSystems();

            leftTopFirework.GetComponent<ParticleSystem>().Play();
            rightTopFirework.GetComponent<ParticleSystem>().Play();
            SoundManager.sharedManager().playEffect(fireworkSound);
        }
    }
}
