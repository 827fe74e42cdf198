/*
 * Lets the player choose one of three free-spin rewards after a scatter win. Construct must run
 * first: it stores the win, the completion callback and the three payouts. It also sets
 * DecreaseFreeSpins from the win amount. Start stops the spin sound and plays a popup. Each option
 * sets AdditionalFreeSpins, hands the win back, and closes the screen; closing then restarts the
 * spin sound.
 */
using System;
using UnityEngine;
using SmartLocalization;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class DragonsWinScatterSelectionScreen : MonoBehaviour, IScatterWinScreen
    {
        public tk2dUIItem m_OptionOneButton;
        public tk2dUIItem m_OptionTwoButton;
        public tk2dUIItem m_OptionThreeButton;

        public AudioClip popupSound;

        // Local Members
        Action<IWin> returnAction;

        int m_OptionOnePayout;
        int m_OptionTwoPayout;
        int m_OptionThreePayout;

        ScatterWin winScatter;
        Screen screen;

        string machineTag;

        bool hasScatterSound;

        /// <summary>
        /// One delegate shared by all instances, created on the first close and reused afterwards.
        /// </summary>
        static Action cachedSpinSoundActionCallback;

        public void Construct(MachineSettings machineSettings, IWin win, Action<IWin> onComplete)
        {
            winScatter = (ScatterWin)win;
            winScatter.DecreaseFreeSpins = (int)winScatter.getWinAmount();
            // Needs at least three feature reels, read in order for options one to three.
            m_OptionOnePayout = machineSettings.data.sideExperiencesConfiguration.featureReels[0].freeSpins;
            m_OptionTwoPayout = machineSettings.data.sideExperiencesConfiguration.featureReels[1].freeSpins;
            m_OptionThreePayout = machineSettings.data.sideExperiencesConfiguration.featureReels[2].freeSpins;
            screen = GetComponent<Screen>();
            machineTag = machineSettings.MACHINE_TAG;
            hasScatterSound = machineSettings.HAS_SCATTER_SOUND;
            returnAction = onComplete;
        }

        // Use this for initialization
        void Start()
        {
            screen = GetComponent<Screen>();
            m_OptionOneButton.OnClick += onOptionOne;
            m_OptionTwoButton.OnClick += onOptionTwo;
            m_OptionThreeButton.OnClick += onOptionThree;

            SoundManager.sharedManager().stopSpinSound();
            // The popup sound is loaded by name under the machine's tag.
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("SOUND_DREAM_DRAGONS_POPUP", machineTag));
        }

        /// <summary>
        /// The win is returned before the screen closes, so the callback sees the chosen
        /// AdditionalFreeSpins.
        /// </summary>
        void onOptionOne()
        {
            winScatter.AdditionalFreeSpins = m_OptionOnePayout;
            returnAction(winScatter);
            onClose();
        }

        void onOptionTwo()
        {
            winScatter.AdditionalFreeSpins = m_OptionTwoPayout;
            returnAction(winScatter);
            onClose();
        }

        void onOptionThree()
        {
            winScatter.AdditionalFreeSpins = m_OptionThreePayout;
            returnAction(winScatter);
            onClose();
        }

        void onClose()
        {
            // The spin sound is passed as the close callback, so it resumes once the screen is
            // closed.
            screen.Close(cachedSpinSoundActionCallback ?? (cachedSpinSoundActionCallback = spinSound));
        }

        private static void spinSound()
        {
            SoundManager.sharedManager().playSpinSound();
        }
    }
}
