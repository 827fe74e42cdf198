/*
 * Runs the timed vault bonus screen. Awake shows the starting score and time and hooks the go
 * button, and StartBonus stores the callback that receives the result. A click hides the start
 * layer and starts the countdown and the spawner, and rewards reaching the vault call AddScore
 * through the static instance. Three seconds after the countdown ends, the screen closes and
 * passes the collected score to the callback.
 */
namespace MelriRia.Bonuses
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using TMPro;
    using UnityEngine;
    using Screen = MelriRia.Screen;

    [RequireComponent(typeof(Screen))]
    public class VaultController : AbstractBonus
    {
        private int currentScore;
        public GameObject winText;
        public GameObject timeText;
        /// <summary>
        /// Seconds left. Timer lowers it, and VaultCoinsAndSackSpwaner keeps spawning only while it
        /// is above zero.
        /// </summary>
        public float time;
        public tk2dUIItem goButton;
        public string enabledButtonName;
        public string pressedButtonName;
        public GameObject startLayer;
        public AudioClip backgroundMusic;
        public static VaultController instance;
        private Action<int> onBonusComplete;
        private Screen screen;

        private void Awake()
        {
            instance = this;
            this.winText.GetComponent<TextMeshPro>().text = this.currentScore.ToString();
            this.timeText.GetComponent<TextMeshPro>().text = this.formatTime(this.time);
            this.goButton.OnClick += new Action(this.onButtonClick);
            this.goButton.OnUp += new Action(this.onButtonUp);
            this.goButton.OnDown += new Action(this.onButtonDown);
            this.screen = base.GetComponent<Screen>();
        }

        public void AddScore(int scoreToAdd)
        {
            this.currentScore += scoreToAdd;
            this.winText.GetComponent<TextMeshPro>().text = this.currentScore.ToString();
        }

        private string formatTime(float time)
        {
            if (time >= 10f)
            {
                // Shows whole seconds only: 45.7 reads "0:45" and 7 reads "0:07".
                return "0:" + ((int) time).ToString();
            }
            return "0:0" + ((int) time).ToString();
        }

        public void onButtonClick()
        {
            this.startLayer.SetActive(false);
            base.StartCoroutine(this.Timer());
            VaultCoinsAndSackSpwaner.instance.BeginSpawn();
            SoundManager.sharedManager().crossInBackgroundMusic(this.backgroundMusic);
            SoundManager.sharedManager().playEffect(this.backgroundMusic);
        }

        public void onButtonDown()
        {
            this.goButton.GetComponent<tk2dSprite>().SetSprite(this.pressedButtonName);
        }

        public void onButtonUp()
        {
            this.goButton.GetComponent<tk2dSprite>().SetSprite(this.enabledButtonName);
        }

        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            // Only stores the callback, using +=, so each call adds another handler for Timer to
            // invoke at the end.
            this.onBonusComplete += onBonusEnd;
        }

        private IEnumerator Timer()
        {
            while (this.time > 0f)
            {
                // Lowers the time before waiting. Starting at 30, the display reads 0:29 at once,
                // and the loop exits after 30 one-second waits with time at 0.
                this.time -= 1f;
                this.timeText.GetComponent<TextMeshPro>().text = this.formatTime(this.time);
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForSeconds(3f);
            SoundManager.sharedManager().crossInSpinSound();
            // The delegate given to Close invokes the handlers stored by StartBonus with the final
            // score.
            this.screen.Close(delegate {
                this.onBonusComplete(this.currentScore);
            });
        }

        private void Update()
        {
        }
    }
}
