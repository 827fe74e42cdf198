/*
 * Shows a jackpot win amount with a voice clip and closes it either by button or automatically.
 * Start fills the label from the inherited winAmount and starts two coroutines. One attaches the
 * close handler after 5 s. The other closes the screen at 10 s unless the button was already used.
 * Closing restores the spin sound and calls OnScreenClose once the screen's close completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    [RequireComponent(typeof(MelriRia.Screen))]
    public class JackpotWinScreen : AbstractJackpotWinScreen
    {
        public tk2dUIItem m_CloseButton;

        public tk2dTextMesh m_WinAmountLayer;

        private MelriRia.Screen screen;

        private bool isCloseButtonPressed;

        void OnDestroy()
        {
            m_CloseButton = null;
            m_WinAmountLayer = null;
            screen = null;
        }

        // Use this for initialization
        void Start()
        {
            screen = GetComponent<MelriRia.Screen>();
            m_WinAmountLayer.text = Tools.getNumericFormatString(winAmount);

            SoundManager.sharedManager().stopSpinSound();

            SoundManager.sharedManager().playEffect(
                ResourceManager.sharedManager.LoadSound("MegaWin1_Voice_1", resourceRequestTag));

            // The button does nothing for the first 5 s because the handler is not attached yet.
            StartCoroutine(registerCloseButton());

            // start automatic counter
            StartCoroutine(scheduleAutomaticClose());
        }

        public long WinAmount
        {
            get
            {
                return winAmount;
            }

            // Keeps the label in sync when the amount changes after Start.
            set
            {
                this.winAmount = value;
                m_WinAmountLayer.text = Tools.getNumericFormatString(winAmount);
            }
        }

        void onCloseButtonClick()
        {
            // The flag stops the 10 s auto-close. Removing the handler prevents a second click
            // from closing again.
            isCloseButtonPressed = true;
            m_CloseButton.OnClick -= onCloseButtonClick;
            screen.Close(delegate
            {
                SoundManager.sharedManager().playSpinSound();
                OnScreenClose();
            });
        }

        IEnumerator registerCloseButton()
        {
            yield return new WaitForSeconds(5);
            m_CloseButton.OnClick += onCloseButtonClick;
        }

        IEnumerator scheduleAutomaticClose()
        {
            yield return new WaitForSeconds(10);
            // By 10 s the handler is already attached, so this reaches the same close path as a
            // click.
            if (!isCloseButtonPressed)
                onCloseButtonClick();
        }


        void Update()
        {

        }

    }
}
