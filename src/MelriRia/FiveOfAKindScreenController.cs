/*
 * Plays a five-of-a-kind celebration animation with optional background and announcer sounds. The
 * screen closes when the close button is tapped or the animation completes. Awake caches the
 * screen and components, so Close works even before Start has run. Start keeps the audio sources
 * it starts, so that Close and OnDestroy can stop those sounds.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class FiveOfAKindScreenController : MonoBehaviour {
        Screen fiveOfAKindScreen;
        tk2dUIItem closeButtonTk;
        AfterEffectAnimation afterEffectAnimation;

        public GameObject closeButton;
        public GameObject afterEffectsAnimationObject;

        public AudioClip announcerSound;
        public AudioClip backgroundSound;

        private AudioSource backgroundSoundSource;
        private AudioSource announcerSoundSource;

        void Awake()
        {
            fiveOfAKindScreen = GetComponent<Screen>();
            closeButtonTk = closeButton.GetComponent<tk2dUIItem>();
            afterEffectAnimation = afterEffectsAnimationObject.GetComponent<AfterEffectAnimation>();
        }

        // Use this for initialization
        void Start () {
            closeButtonTk.OnClick += Close;
            // Finishing the animation closes the screen the same way a tap does.
            afterEffectAnimation.OnAnimationComplete = () => {
                Close();
            };
            // Either clip may be left unset. Then no source is stored and stopSounds skips it.
            if (backgroundSound != null)
            {
                backgroundSoundSource = SoundManager.sharedManager().playEffectFromClip(this.backgroundSound);
            }

            if (announcerSound != null)
            {
                announcerSoundSource = SoundManager.sharedManager().playEffectFromClip(this.announcerSound);
            }
        }

        /// <summary>
        /// Stopping here also ends the sounds when the object is destroyed without Close.
        /// </summary>
        void OnDestroy()
        {
            stopSounds();
        }

        void stopSounds()
        {
            if (backgroundSoundSource != null)
            {
                SoundManager.sharedManager().StopEffect(this.backgroundSoundSource);
            }
            if (announcerSoundSource != null)
            {
                SoundManager.sharedManager().StopEffect(this.announcerSoundSource);
            }
        }

        public void Close()
        {
            stopSounds();
            fiveOfAKindScreen.Close();
        }
    }
}
