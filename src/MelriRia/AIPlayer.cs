/*
 * Plays a slot machine unattended. Once a MachineView exists, it starts one watcher coroutine per
 * popup type, then clicks spin and keeps spinning. Each watcher polls with FindObjectOfType every
 * frame. When its popup appears, the watcher waits a fixed delay and simulates the close click, so
 * popups don't block the spin loop. MachineView.onSpinEnd drives the loop through OnSpinEnd, which
 * raises spinEnded for listeners and schedules the next click one second later.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class AIPlayer : MonoBehaviour
    {
        public delegate void onSpinEnded();
        /// <summary>
        /// Raised once per finished spin, before the next spin is scheduled.
        /// </summary>
        public event onSpinEnded spinEnded;

        MachineView view;
        MachineGUI gui;
        /// <summary>
        /// Unity runs Start as a coroutine here, and yielding on the nested coroutine holds
        /// everything below until a MachineView is in the scene.
        /// </summary>
        IEnumerator Start()
        {
            yield return StartCoroutine(WaitForStageToBeReadyCoroutine());

            // The watchers start before the first spin and run alongside it, each on its own
            // coroutine.
            StartCoroutine(ClosePromoScreenCoroutine());
            StartCoroutine(CloseLevelUpScreenCoroutine());
            StartCoroutine(CloseWinScatterScreenCoroutine());
            StartCoroutine(CloseWinBigScreenCoroutine());
            StartCoroutine(CloseRateWindowCoroutine());
            StartCoroutine(CloseJackpotWinScreenCoroutine());
            StartCoroutine(CloseWinBonusScreenCoroutine());
            StartCoroutine(CloseCoinStoreScreenCoroutine());
            StartCoroutine(CloseBonusScreenCoroutine());
            StartCoroutine(CloseInterstitialScreenCoroutine());


            // These lookups happen only after the wait, so the stage is present here. The handler
            // is attached before PerformSpin, so the end of the first spin already reaches
            // OnSpinEnd.
            view = FindObjectOfType<MachineView>();
            view.onSpinEnd += OnSpinEnd;
            gui = FindObjectOfType<MachineGUI>();

            PerformSpin();
        }

        void Update()
        {
        }

        IEnumerator WaitForStageToBeReadyCoroutine()
        {
            // Polls once per frame and completes in the first frame where a MachineView exists.
            while (FindObjectOfType<MachineView>() == null)
                yield return null;
        }

        IEnumerator ClosePromoScreenCoroutine()
        {
            // Unlike the other watchers, this one exits after its first close, so a promo that
            // opens later stays open.
            while (true)
            {
                SalePromoScreen salePromoScreen = FindObjectOfType<SalePromoScreen>();
                if (salePromoScreen != null)
                {
                    yield return new WaitForSeconds(2.0f);
                    salePromoScreen.closeButton.SimulateClick();
                    yield break;
                }

                yield return null;
            }
        }

        IEnumerator CloseLevelUpScreenCoroutine()
        {
            while (true)
            {
                LevelUpScreen levelUpScreen = FindObjectOfType<LevelUpScreen>();
                if (levelUpScreen != null)
                {
                    // Clicks close twice, a second apart, on the same reference that was found
                    // before the first delay.
                    yield return new WaitForSeconds(1.0f);
                    levelUpScreen.closeButton.SimulateClick();

                    yield return new WaitForSeconds(1.0f);
                    levelUpScreen.closeButton.SimulateClick();
                }

                yield return null;
            }
        }

        IEnumerator CloseWinScatterScreenCoroutine()
        {
            while (true)
            {
                WinScatterScreen winBigScreen = FindObjectOfType<WinScatterScreen>();
                if (winBigScreen != null)
                {
                    // After a click, the loop searches again on the next frame, and a screen that
                    // is still present is clicked again after another second.
                    yield return new WaitForSeconds(1.0f);
                    winBigScreen.m_CloseButton.SimulateClick();
                }

                yield return null;
            }
        }

        IEnumerator CloseWinBigScreenCoroutine()
        {
            while (true)
            {
                WinBigScreen winBigScreen = FindObjectOfType<WinBigScreen>();
                if (winBigScreen != null)
                {
                    // Uses the same double click as the level-up watcher.
                    yield return new WaitForSeconds(1.0f);
                    winBigScreen.m_CloseButton.SimulateClick();

                    yield return new WaitForSeconds(1.0f);
                    winBigScreen.m_CloseButton.SimulateClick();
                }

                yield return null;
            }
        }

        IEnumerator CloseRateWindowCoroutine()
        {
            while (true)
            {
                RateWindow rateWindow = FindObjectOfType<RateWindow>();
                if (rateWindow != null)
                {
                    yield return new WaitForSeconds(1.0f);
                    rateWindow.closeBtn.SimulateClick();
                }

                yield return null;
            }
        }

        IEnumerator CloseJackpotWinScreenCoroutine()
        {
            while (true)
            {
                JackpotWinScreen jackpotWinScreen = FindObjectOfType<JackpotWinScreen>();
                if (jackpotWinScreen != null)
                {
                    yield return new WaitForSeconds(2.0f);
                    jackpotWinScreen.m_CloseButton.SimulateClick();
                }

                yield return null;
            }
        }

        IEnumerator CloseWinBonusScreenCoroutine()
        {
            while (true)
            {
                WinBonusScreen winBonusScreen = FindObjectOfType<WinBonusScreen>();
                if (winBonusScreen != null)
                {
                    yield return new WaitForSeconds(2.0f);
                    winBonusScreen.m_CloseButton.SimulateClick();
                }

                yield return null;
            }
        }

        IEnumerator CloseBonusScreenCoroutine()
        {
            while (true)
            {
                AbstractBonus bonus = FindObjectOfType<AbstractBonus>();
                if (bonus != null)
                {
                    // Bonus closing goes through the Machine rather than a button, and Machine is
                    // looked up after the three-second wait instead of being cached.
                    yield return new WaitForSeconds(3.0f);
                    Machine machine = FindObjectOfType<Machine>();
                    machine.closeBonusScreen();
                }

                yield return null;
            }
        }

        IEnumerator CloseInterstitialScreenCoroutine()
        {
            while (true)
            {
                InterstitialScreen interstitialScreen = FindObjectOfType<InterstitialScreen>();
                if (interstitialScreen != null)
                {
                    yield return new WaitForSeconds(2.0f);
                    interstitialScreen.closeButton.SimulateClick();
                }

                yield return null;
            }
        }

        IEnumerator CloseCoinStoreScreenCoroutine()
        {
            while (true)
            {
                CoinStoreScreen coinStoreScreen = FindObjectOfType<CoinStoreScreen>();
                if (coinStoreScreen != null)
                {
                    yield return new WaitForSeconds(2.0f);
                    coinStoreScreen.closeButton.SimulateClick();
                }

                yield return null;
            }
        }

        void OnSpinEnd()
        {
            // Listeners, such as the spin counter in MachineAutomaticTest, run before the next
            // spin is scheduled.
            if (spinEnded != null)
                spinEnded();

            // Nothing ends this loop, because every spin end schedules another spin.
            PerformSpin();
        }

        void PerformSpin()
        {
            StartCoroutine(PerformSpinCoroutine());
        }

        IEnumerator PerformSpinCoroutine()
        {
            // The one-second pause comes before the click, both on the first spin and after each
            // spin end.
            yield return new WaitForSeconds(1.0f);

            // gui is set in Start before the first PerformSpin, so it is assigned by the time this
            // runs.
            gui.spinButton.UIButton.SimulateClick();
        }
    }
}
