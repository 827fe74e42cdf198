/*
 * Runs one slot machine stage and ties the spin logic to its display. Awake builds or finds the
 * GUI and swaps in the machine's configuration prefab. Start then picks a spin service, creates
 * the MachineView and subscribes to its events and to the GUI's events. A spin press goes through
 * spin(), which decides between stopping reels, ending auto-spin or calling performSpin.
 * performSpin gets a result from the spin service and hands it to the view, which calls back
 * onSpinStart, onDisplayResult, onWin for each win, onNextSpinRequest for follow-up spins and
 * onSpinEnd. Win screens pause the view and resume it when closed, adding to ttlWinAmount, while
 * popups wait in a queue until the reels are idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelriRia;
using System.Runtime.InteropServices;
using SmartLocalization;

namespace MelriRia
{
    /// <summary>
    /// Awake first reads MachineSettings from this required component, but then replaces the
    /// reference with the copy on the instantiated MachineConfiguration prefab. From that point on,
    /// every read in this class goes to the instantiated copy.
    /// </summary>
    [RequireComponent(typeof(MachineSettings))]
    [RequireComponent(typeof(MachineStageSettings))]
    /// <summary>
    /// Holds the game logic.
    /// Holds and uses a SpinService to make spins, gets the results, and displays it using a MachineView.
    /// </summary>
    public class Machine : AbstractStage
    {
        /// <summary>
        /// Queue of popups waiting for a quiet moment. Only the head is ever launched, by
        /// onPauseSpot. It is dequeued when its screen closes, and that close callback calls
        /// onPauseSpot again to launch the next one, so popups appear one after another and never
        /// overlap.
        /// </summary>
        private Queue<ScreenLauncher> preSpinSpotDisplays = new Queue<ScreenLauncher>();

        #region Member Variables
        /* Holds the machine game logic and settings.
         * Spin service performs the spins and returns spin result, which contains all the needed data.
         * In demo machine, only the view domain is shown.
         * In case of backend connective machine, the Spin Service talk with the server. 
         */
        private ISpinService spinService;

        /// <summary>
        /// Manages the display of the results
        /// </summary>
        private MachineView machineView;

        /// <summary>
        /// Holds the machine settings - the parameters of the machine itself.
        /// </summary>
        private MachineSettings machineSettings;

        /// <summary>
        /// Holds the member variables of the machine, which are those that control the actual game logic of the machine.
        /// </summary>
        MachineData machineData;

        /// <summary>
        /// States the current type of spinning speed. low, high or instant speed spin. 
        /// </summary>
        private SPIN_SPEED_SETTINGS currentSpeed;

        /// <summary>
        /// Holds the cross origins lines that cross between the reels.
        /// </summary>
        LineSystem lineSystem;

        /// <summary>
        /// Indicates how many lines are currently in use. needed only if this number is variable.
        /// </summary>
        private int numOfCurrentLines;

        /// <summary>
        /// Indicates if number of lines is a variable in this machine.
        /// </summary>
        bool hasVariableLines = false;

        /// <summary>
        /// The current player instance.
        /// </summary>
        Player player;

        /// <summary>
        /// Created in Start only for debug builds and null otherwise, which is why every use checks
        /// for null first.
        /// </summary>
        private DebugMenu debugMenu;

        /// <summary>
        /// If this is left unassigned, Awake instantiates machineGUIPrefab or, failing that, the
        /// menu prefab. Start and all the handlers dereference it without checks, so it must be set
        /// by the time Start runs.
        /// </summary>
        public MachineGUI machineGUI;
        /// <summary>
        /// The machine GUI that will be used for this machine. 
        /// </summary>
        public GameObject machineGUIPrefab;

        /// <summary>
        /// Optional. getIBackgroundChanger returns null when it is unset, and Start uses it as the
        /// fallback background image for the wild dragon side experience.
        /// </summary>
        public GameObject Background;

        /// <summary>
        /// Index into machineSettings.GetPossibleBets(level), not a coin amount. getBet turns it
        /// into the per-line bet, and the index is saved through player.setLastBetIndex so the next
        /// visit can restore it.
        /// </summary>
        private int currentBet;
        /// <summary>
        /// True from the moment performSpin hands a result to the view until spinEnded. It decides
        /// whether spin() starts or stops a spin, whether addPauseLauncher may launch at once, and
        /// whether a new sliding offer starts disabled.
        /// </summary>
        private bool isSpinning = false;

        /// <summary>
        /// Indicates if Stop Spin functionality is set to true. 
        /// </summary>
        bool hasStopSpin;

        /// <summary>
        /// Indicates if stop spin action occured.
        /// </summary>
        bool hasStopSpinOccured = false;

        /// <summary>
        /// Holds the total win amount of the current spin.
        /// </summary>
        private long ttlWinAmount;
        /// <summary>
        /// Set in DisplayBonus before the bonus starts and cleared in onBonusEnded.
        /// closeBonusScreen acts only while it is true, so the debug skip does nothing outside a
        /// bonus.
        /// </summary>
        private bool isInBonus = false;

        /// <summary>
        /// Holds the bonus-win class of the specific game machine.
        /// </summary>
        private BonusWin bonusWin;

        /// <summary>
        /// Indicating whether the auto-spin method is activated at the moment.
        /// </summary>
        private bool IsInAutoSpinMode = false;

        /// <summary>
        /// Builds up Time.deltaTime in Update. When it passes the rise interval, the interval is
        /// subtracted rather than the timer reset, so the leftover carries over: with an interval
        /// of 5 and an elapsed 5.3 seconds, the jackpot rises once and 0.3 remains.
        /// </summary>
        private float timeElapsedInJackpotSeconds = 0.0f;
        /// <summary>
        /// Same carry-over pattern as the rise timer, but it drives machineGUI.popOutJackpotBar at
        /// jackpotPeekIntervalSeconds.
        /// </summary>
        private float timeElapsedPeekJackpotSeconds = 0.0f;

        /// <summary>
        /// Copied from SHOULD_AUTO_RAISE_BET in Start. When a level-up unlocks a bet, processLevel
        /// then jumps straight to the new maximum bet index instead of only showing the new-max-bet
        /// hint.
        /// </summary>
        private bool autoRaiseBet = false;
        #endregion

        /// <summary>
        /// Text of the alert openNoMoreCoins shows when neither the dynamic no-more-coins screen
        /// nor the coin store can be displayed.
        /// </summary>
        public static readonly string NO_MORE_COINS_TEXT = "You do not have enough coins to bet this amount";


        /// <summary>
        /// Called from editor coming from a play mode call
        /// </summary>
        public override void setPlayer(Player player)
        {
            // Must happen before Start, because Start reads the player at once for jackpots, the
            // last bet, balance and level.
            this.player = player;
        }


        //Machine logic
        #region Logic region

        public Dictionary<Vector2, GameObject> StickyWildSymbols;
        /// <summary>
        /// Set in Start from MACHINE_TABLE_DIMENSIONS. StopSpin uses numOfColumns to stop every
        /// reel when eReel.All is requested.
        /// </summary>
        private MachineTableDimensions machineTableDimensions;
        /// <summary>
        /// Created and polled in Start, then polled again in OnApplicationPause when the app
        /// resumes. openNoMoreCoins asks it whether its packs are ready.
        /// </summary>
        private DynamicNoMoreCoins dynamicNoMoreCoins;
        #endregion

        /// <summary>
        /// Null unless SpecialEffects.hasExperienceGainAnimation is set. spinStarted then updates
        /// the score label at once instead of after an animation.
        /// </summary>
        private IExperienceGainAnimation experienceGainAnimator;
        /// <summary>
        /// Null unless SpecialEffects.showLineWinAmount is set. When present, line wins reach
        /// ttlWinAmount through its callback and the line win sound is triggered by it, not
        /// directly.
        /// </summary>
        private ILineWinGainAnimation lineWinGainAnimator;
        /// <summary>
        /// Holds the running ResetWinAmountCoroutine, which sets the field back to null when it
        /// finishes. performSpin stops a still-running one before starting a new one.
        /// </summary>
        private Coroutine stallCoroutine = null;
        /// <summary>
        /// Key passed to machineView.Pause for the flying sack and to the matching Continue calls
        /// in onFlyingSackEnd and showFlyingSack, so that pause is released by its own key.
        /// </summary>
        private readonly string stallKeyPause = "Flying Sack";
        /// <summary>
        /// Key pairing the pause in DisplayFiveOfAKind with the Continue in that screen's onClose
        /// handler.
        /// </summary>
        private readonly string stallKeySpinAnimation = "SpinAnimation";
        /// <summary>
        /// Filled in Start according to the side experience flags. Spin start, spin end, wins, exit
        /// checks and cleanup are passed to the displayers in the order they were added.
        /// </summary>
        private List<ISideExperienceDisplayer> sideExperiencesList = new List<ISideExperienceDisplayer>();
        /// <summary>
        /// Created the first time a Sliding_Offer promotion arrives and kept afterwards.
        /// performSpin disables it and spinEnded enables it, so it is only active between spins.
        /// </summary>
        private SlidingOffer slidingOffer;

        public override string getStageName()
        {
            // The machine tag is also the resource tag used for every prefab and sound this stage
            // loads.
            return machineSettings.MACHINE_TAG;
        }

        /// <summary>
        /// Called whenever one of the wins has occurred
        /// </summary>
        /// <param name="win">The win class containing the data about the winning</param>
        private void onWin(IWin win)
        {
            //Show the win classes
            if (win.getWinType() == WIN_TYPE.SCATTER)
            {
                // Every branch except SIDE_EXPERIENCE pauses the view before starting its display
                // coroutine, and the screen it opens calls machineView.Continue when closed. So
                // reel presentation waits until the player dismisses each win screen.
                machineView.Pause();
                var co = StartCoroutine(DisplayScatter(win));
                // Analytics events carry the win amount as a string under the key "coins".
                var scatterWinEvent = new Dictionary<string, string>
                {
                    {"coins", win.getWinAmount().ToString()}
                };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("ScatterWin", scatterWinEvent);

            }
            else if (win.getWinType() == WIN_TYPE.BONUS)
            {
                machineView.Pause();
                // Kept in a field because closeBonusScreen later needs this win's bonus score when
                // the debug menu skips the bonus.
                bonusWin = (BonusWin)win;
                var co = StartCoroutine(DisplayBonus(bonusWin.getBonusScore()));
            }
            else if (win.getWinType() == WIN_TYPE.JACKPOT)
            {
                machineView.Pause();
                var jackpotWin = (JackpotWin)win;
                var co = StartCoroutine(DisplayJackpotWin(jackpotWin));
                var jacktpotWinEvent = new Dictionary<string, string>
                {
                    {"coins", jackpotWin.getWinAmount().ToString()}
                };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("JackpotWin", jacktpotWinEvent);

            }
            else if (win.getWinType() == WIN_TYPE.MYSTERY_BOX)
            {
                machineView.Pause();
                var mysteryWin = (MysteryBoxWin)win;
                StartCoroutine(DisplayMysteryBoxWin(mysteryWin.getWinAmount()));
                var mysteryBoxWinEvent = new Dictionary<string, string>
                {
                    {"coins", mysteryWin.getWinAmount().ToString()}
                };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("MysteryWin", mysteryBoxWinEvent);

            }
            else if (win.getWinType() == WIN_TYPE.BIG_WIN)
            {
                machineView.Pause();
                var bigWin = (BigWin)win;
                StartCoroutine(DisplayBigWin(bigWin));
                var bigWinEvent = new Dictionary<string, string>
                {
                    {"coins", bigWin.getWinAmount().ToString()}
                };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("BigWin", bigWinEvent);

            }
            else if (win.getWinType() == WIN_TYPE.LEVEL_UP)
            {
                machineView.Pause();
                StartCoroutine(DisplayLevelUp(win.getWinAmount()));
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("LevelUp");

            }
            else if (win.getWinType() == WIN_TYPE.FLYING_SACK)
            {
                // The sack uses the keyed pause. Only onFlyingSackEnd, or showFlyingSack when its
                // prefab cannot be loaded, releases it.
                FlyingSackWin sackWin = (FlyingSackWin)win;
                machineView.Pause(stallKeyPause);
                StartCoroutine(DisplayFlyingSack(win.getWinAmount(), sackWin.getSackWinType()));
                var flyingSackWinEvent = new Dictionary<string, string>
                {
                    {"coins", win.getWinAmount().ToString()}
                };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("FlyingSackWin", flyingSackWinEvent);
            }
            else if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                // Every displayer gets its win-gain callback registered again on each side
                // experience win, whether or not it shows this win. Each gain it reports is added
                // to ttlWinAmount and shown.
                foreach (var sideExperienceDisplayer in sideExperiencesList)
                {
                    sideExperienceDisplayer.SetOnDisplayWinGain((long winGain) => 
                    {
                        ttlWinAmount += winGain;
                        machineGUI.setWinAmount(ttlWinAmount);
                    });
                    // Only displayers that claim this win pause the view. Each one's completion
                    // callback adds its amount and continues the view, so the reels wait for the
                    // side experience display to finish.
                    if (sideExperienceDisplayer.hasSideExperienceToDisplay(win))
                    {
                        machineView.Pause();
                        sideExperienceDisplayer.DisplaySideExperience(win, (long winAmount) =>
                        {
                            ttlWinAmount += winAmount;
                            machineGUI.setWinAmount(ttlWinAmount);
                            machineView.Continue();
                        });
                    }
                }
            }

        }

        private IBackgroundChanger getIBackgroundChanger() 
        {
            // Returns null when no Background is assigned or it has no IBackgroundChanger
            // component. Callers check for null before changing or restoring the background.
            if (Background != null)
            {
                return (IBackgroundChanger)Background.GetComponent(typeof(IBackgroundChanger));
            }
            return null;
        }

        IEnumerator DisplayJackpotWin(JackpotWin jackpot)
        {
            // The wait is a coroutine yield, so the view stays paused by onWin during the two
            // seconds before the screen appears.
            yield return new WaitForSeconds(2f);

            // The jackpot is added to ttlWinAmount right after the screen is created, while the
            // view only continues when the screen's callback fires.
            AbstractJackpotWinScreen.Create(machineSettings.MACHINE_TAG, gameObject, jackpot.getWinAmount(), () => machineView.Continue());
            ttlWinAmount += jackpot.getWinAmount();
            machineGUI.setWinAmount(ttlWinAmount);

            // After a payout, the jackpot that was won goes back to its configured starting value.
            // For progressive jackpots only the player's jackpot of the matching type is reset;
            // otherwise the machine's own jackpot is.
            if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
            {
                ProgressiveJackpotParams[] progressiveJackpotsConfigurations;
                progressiveJackpotsConfigurations = GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.progressiveJackpots;
                // Goes through every configured progressive jackpot and resets those whose type
                // matches the won jackpot. Types other than bronze, silver and gold fall through
                // the switch unchanged.
                for (int i = 0; i<progressiveJackpotsConfigurations.Length; i++)
                {
                    ProgressiveJackpotParams progressiveJackpotConfiguration = progressiveJackpotsConfigurations[i];
                    if (jackpot.JackpotType == progressiveJackpotConfiguration.jackpotType)
                    {
                        switch (progressiveJackpotConfiguration.jackpotType)
                        {
                            case eJackpotType.BRONZE:
                                player.BronzeJackpot = progressiveJackpotConfiguration.initialJackpot;
                                machineGUI.setProgressiveJackpotAmount(progressiveJackpotConfiguration.jackpotType, player.BronzeJackpot);
                                break;
                            case eJackpotType.SILVER:
                                player.SilverJackpot = progressiveJackpotConfiguration.initialJackpot;
                                machineGUI.setProgressiveJackpotAmount(progressiveJackpotConfiguration.jackpotType, player.SilverJackpot);
                                break;
                            case eJackpotType.GOLD:
                                player.GoldJackpot = progressiveJackpotConfiguration.initialJackpot;
                                machineGUI.setProgressiveJackpotAmount(progressiveJackpotConfiguration.jackpotType, player.GoldJackpot);
                                break;
                        }
                    }
                }
            }
            else
            {
                machineData.Jackpot = machineSettings.JACKPOT_CONFIGURATION.initialJackpot;
            }
        }

        IEnumerator DisplayLevelUp(long winAmount)
        {
            SoundManager.sharedManager().playLevelUpSound(machineSettings.MACHINE_TAG);
            AsyncOperation displayScene = null;
            // In scene mode, "LevelUpScene" is loaded additively and the coroutine waits for it
            // before the level-up screen is created.
            if (machineSettings.data.useScenesInsteadOfScreens)
            {
                displayScene = Application.LoadLevelAdditiveAsync("LevelUpScene");
                yield return displayScene;
            }

            // The screen is given level + 1 because the actual level-up, processLevel, only runs
            // in the close callback. That callback shows ads, levels up, credits the reward to the
            // real and displayed balance, resumes the view and restarts the spin sound.
            AbstarctLevelUpScreen.Create(machineSettings.data.useScenesInsteadOfScreens, player.getLevel() + 1, winAmount, machineSettings.MACHINE_TAG, () =>
            {
                AdManager.instance.ShowInterstitial(AdManager.LEVEL_UP_PLACEMENT, true);
                AdManager.instance.showPromotion(AdManager.LEVEL_UP_PLACEMENT);
                processLevel();
                player.addBalance(winAmount);
                machineGUI.addToDisplayedBalance(winAmount);
                machineView.Continue();
                SoundManager.sharedManager().playSpinSound();
            });
            yield return null;
        }

        IEnumerator DisplayBigWin(BigWin bigWin)
        {
            // The zero-second wait yields one frame before the big win display starts.
            yield return new WaitForSeconds(0);
            // Yielding on the nested coroutine makes DisplayBigWin finish only after showBigWin
            // has finished.
            yield return StartCoroutine(showBigWin(bigWin.getWinAmount(), bigWin.getBigWinType()));
        }

        IEnumerator DisplayFiveOfAKind()
        {
            // The keyed pause is released by the screen's onClose handler. The screen is parented
            // to the machine object so it lives with this stage.
            machineView.Pause(stallKeySpinAnimation);
            yield return new WaitForSeconds(0);

            GameObject prefab = ResourceManager.sharedManager.LoadPrefab(machineSettings.data.fiveOfAKindPrefabName, machineSettings.MACHINE_TAG);
            var screenObject = Instantiate(prefab);
            var screen = screenObject.GetComponent<Screen>();
            screen.onClose += (s) => machineView.Continue(stallKeySpinAnimation);
            screenObject.transform.parent = gameObject.transform;
        }

        public void closeBonusScreen()
        {
            // Public, and passed to DebugMenu in Start as its skip-bonus action. It ends the bonus
            // with the stored score through the same onBonusEnded path a normal finish uses.
            if (isInBonus)
            {
                SoundManager.sharedManager().crossInSpinSound();
                onBonusEnded(bonusWin.getBonusScore());
            }
        }

        IEnumerator DisplayBonus(int score)
        {
            // continue showing SlidingOffers once the player returns from the bonus screen
            AdManager.instance.PauseShowingSlidingOffers();
            yield return new WaitForSeconds(2f);
            // The bonus instructions are shown only the first time. The seen flag is stored on the
            // player right away, so later bonuses start without them.
            GameObject bonusPrefab = ResourceManager.sharedManager.LoadPrefab("BonusScreen", machineSettings.MACHINE_TAG);
            GameObject bonusInstance = Instantiate(bonusPrefab);
            var bi = bonusInstance.GetComponent<AbstractBonus>();
            bi.ShouldShowInstructions = false;
            if (!player.hasSeenBonus())
            {
                bi.ShouldShowInstructions = true;
                player.setHasSeenBonus(true);
            }

            // Set before StartBonus so the debug skip button, enabled just below, can end the
            // bonus through closeBonusScreen while it runs.
            isInBonus = true;
            if (debugMenu != null) 
            {
                debugMenu.SkipBonusButtonState(true);
                debugMenu.bonusScreen = bonusInstance.GetComponent<Screen>();
            }
            bi.SetResourceRequestTag(machineSettings.MACHINE_TAG);
            bi.SetBonusDenominator(machineSettings.LOWEST_BONUS_DENOMINATION);
            // StartBonus is given onBonusEnded as its completion callback, which carries the final
            // bonus score.
            bi.StartBonus(score, onBonusEnded);
        }

        void onBonusEnded(int bonusScore) {
            // Resumes the sliding offers paused in DisplayBonus and clears the bonus state before
            // the result is updated.
            AdManager.instance.ContinueShowingSlidingOffers();
            isInBonus = false;
            if (debugMenu != null)
            {
                debugMenu.SkipBonusButtonState(false);
            }
            // The spin service merges the bonus score into the current spin result and the view
            // gets the updated result. The amount paid and shown comes from
            // res.bonusResult.bonusWin rather than from the raw score.
            ISpinResult res = spinService.addBonusToSpinResult(bonusScore);
            machineView.changeSpinResult(res);
            var winBonusEvent = new Dictionary<string, string>
            {
                {"coins", bonusScore.ToString()}
            };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("BonusWin", winBonusEvent);
            // The view stays paused until the bonus win screen is closed, and only then is the
            // bonus amount added to ttlWinAmount.
            showBonusWin(res.bonusResult.bonusWin);
        }

        IEnumerator DisplayFlyingSack(long winAmount, SackWinType winType)
        {
            // Waits one second, then opens the sack screen. The keyed pause from onWin stays in
            // place until the sack ends.
            yield return new WaitForSeconds(1f);
            showFlyingSack(winAmount, winType);
        }

        IEnumerator DisplayScatter(IWin win)
        {
            yield return new WaitForSeconds(2);

            // The scatter effect stays on until spinEnded finds no free spins left.
            machineView.setScatterEffect(true);
            if (machineSettings.HAS_SCATTER_SOUND)
            {
                // Free-spin music starts only when this win's free spins are all that is counted.
                // For example, 10 current free spins and a win of 10 gives 0 and switches the
                // music, while 15 current and a win of 10 gives 5 and keeps the music already
                // playing.
                if (spinService.getCurrentFreeSpins() - win.getWinAmount() == 0)
                {
                    SoundManager.sharedManager().stopSpinSound();
                    SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("FreespinSound", machineSettings.MACHINE_TAG));
                }
            }
            // Started rather than awaited. showWinScatter itself continues the view when it is
            // done.
            StartCoroutine(showWinScatter(win));
        }
        IEnumerator DisplayMysteryBoxWin(long winAmount)
        {
            yield return new WaitForSeconds(2f);

            // Unlike the jackpot, the mystery box amount is added to ttlWinAmount only when the
            // screen is closed, together with resuming the view.
            MysteryBoxWinScreen.Construct(machineSettings.MACHINE_TAG, winAmount, gameObject, ()=>{
                machineView.Continue();
                ttlWinAmount += winAmount;
                machineGUI.setWinAmount(ttlWinAmount);    
            });
        }
        //The current spin result
        private void onSpinResultDisplay(ISpinResult spinResult)
        {

            //Check for five of a kind win
            if (machineSettings.HAS_FIVE_OF_A_KIND_SCREEN)
            {
                // The first line win with exactly five symbols that are neither bonus nor scatter
                // starts the five-of-a-kind screen. The break ensures at most one such screen per
                // result.
                foreach (var lineWin in spinResult.lineWinsList)
                {
                    if (lineWin.winningSymbols.Count == 5 && lineWin.symbolType != OddsData.SYMBOLS.BONUS && lineWin.symbolType != OddsData.SYMBOLS.SCATTER)
                    {
                        StartCoroutine(DisplayFiveOfAKind());
                        break;
                    }
                }
            }

            // With the animator, the line win reaches ttlWinAmount through its callback and the
            // win sound is deferred to OnPlayLineWinSound. The early return keeps the sound from
            // also playing at once.
            if (lineWinGainAnimator != null)
            {
                lineWinGainAnimator.ShowLineWinGain(spinResult.lineWinAmount, (win) => {
                    ttlWinAmount += win;
                    machineGUI.setWinAmount(ttlWinAmount);
                });
                lineWinGainAnimator.OnPlayLineWinSound = () => PlayLineWinSound(spinResult);
                return;
            }
            else 
            {
                // Without an animator, the line win is added and shown at once and the sound plays
                // right after.
                ttlWinAmount += spinResult.lineWinAmount;
                machineGUI.setWinAmount(ttlWinAmount);  
            }

            PlayLineWinSound(spinResult);
        }

        private void PlayLineWinSound(ISpinResult spinResult)
        {
            if (spinResult.lineWinAmount > 0)
            {
                // The line win is measured in multiples of the per-line bet using integer
                // division. For example, a win of 250 at bet 10 gives 25, which picks FirstWin if
                // 25 is at most lowPayoutThreshold, SecondWin if it is at most
                // highPayoutThreshold, and ThirdWin otherwise.
                long lineWinDevidedByBet = spinResult.lineWinAmount / getBet();
                string winSound = string.Empty;

                // Random win sounds, when enabled, replace the threshold choice entirely.
                if (machineSettings.data.useRandomWinSounds)
                {
                    winSound = getRandomWinSound();
                }
                else if (lineWinDevidedByBet <= spinResult.lowPayoutThreshold)
                {
                    winSound = "FirstWin";
                }
                else if (lineWinDevidedByBet <= spinResult.highPayoutThreshold)
                {
                    winSound = "SecondWin";
                }
                else
                {
                    winSound = "ThirdWin";
                }
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound(winSound, machineSettings.MACHINE_TAG));
            }
        }

        void displayMachinesUnlocked()
        {
            // Only the first newly unlocked machine is considered. If it is this machine itself,
            // no popup is shown.
            List<string> machinesUnlocked = StageUnlock.getNewMachinesUnlockedForPlayer(player);
            if (machinesUnlocked.Count > 0)
            {
                string machineName = machinesUnlocked[0];
                if (machineName != machineSettings.MACHINE_TAG)
                {
                    // The unlock popup goes through the popup queue, so it appears only when the
                    // reels are idle. It marks the stage unlocked in lobby data when launched.
                    addPauseLauncher("StageUnlockPopup", (screen) =>
                    {
                        LobbyPersistentData.instance.SetStageUnlocked(machineName);
                        StageRequirements req = GameConfig.data.STAGES_REQUIREMENTS.Find((x) => x.stageName.Equals(machineName));
                        // A stage that needs a balance is also written to player preferences.
                        if (req.requiredBalance > 0)
                        {
                            StageUnlock.setStageUnlockedToPlayerPreferences(machineName);
                        }
                        var stageUnlock = screen.GetComponent<StageUnlock>();
                        stageUnlock.Construct(machineName, player, () => { });
                        // Choosing to switch stage goes through OnExitStage, which may ask about
                        // losing side experience progress. Yes cleans up the displayers and
                        // changes stage; no resets the unlock popup.
                        stageUnlock.onWillChangeStage += (stageName) =>
                        {
                            OnExitStage((shouldExitStage) =>
                            {
                                if (shouldExitStage)
                                {
                                    CleanupBeforeExit();
                                    stageUnlock.changeStage(stageName);
                                }
                                else
                                {
                                    stageUnlock.Reset();
                                }
                            });
                        };
                    });
                }
            }
        }

        string getRandomWinSound()
        {
            // An empty list falls back to FirstWin. UnityEngine.Random.Range with integers
            // excludes the upper bound, so the index stays between 0 and Count - 1.
            if (machineSettings.RANDOM_SOUNDS_LIST.Count == 0)
            {
                return "FirstWin";
            }
            else
            {
                return machineSettings.RANDOM_SOUNDS_LIST[UnityEngine.Random.Range(0, machineSettings.RANDOM_SOUNDS_LIST.Count)];
            }
        }

        void processLevel()
        {
            //If the player should level up.
            if (LevelComponent.shouldLevelUp(player))
            {
                // Runs only when LevelComponent says the player has enough score. The level and
                // score labels are refreshed right after the level-up.
                player.levelUp();
                machineGUI.setScore(player.getScore(), player.getLevel());
                machineGUI.setLevel(player.getLevel());
                //If new features were unlocked, then we update the other UI		
                if (spinService.getCurrentFreeSpins() <= 0) {
                    // New bet unlocks are applied only when no free spins remain, so the bet
                    // cannot change in the middle of a free spin run.
                    if (LevelComponent.hasBetUnlock(player.getLevel())) {
                        if (autoRaiseBet) {
                            // enable autoraise of bet for 'smart Autoraise stragies'
                            // for example, after a level up - raise bet if it is in range
                            int minBetIndex = LevelComponent.getMinimumIndexbyAmount(machineSettings.MINIMUM_BET);
                            // The bet moves only when the new maximum index is above the minimum
                            // index. For example, a minimum index of 2 and a new maximum of 6 set
                            // currentBet to 6 and save it.
                            int maxBetIndex = LevelComponent.getMaxBetIndexForLevel(player.getLevel());
                            if (maxBetIndex > minBetIndex) {
                                currentBet = maxBetIndex;
                                player.setLastBetIndex(currentBet);
                            }
                            refreshGUIBetInfo();
                            updateBetButtonsState();
                        }
                        else
                        {
                            machineGUI.showNewMaxBet();
                            updateBetButtonsState();
                        }
                    }                    
                }
                // Any level-up ends auto-spin, whether or not a bet was unlocked.
                StopAutoSpin();
            }
        }


        /// <summary>
        /// Called whenever a spin animation is done, even if other visual animations are still in progress.
        /// </summary>
        private void spinAnimationEnded() {
            // With stop spin enabled, the spin button is enabled again and relabelled STOP here.
            // Sticky wild overlays are then refreshed after the reels have settled.
            if (hasStopSpin) {
                if (!IsInAutoSpinMode && machineSettings.MACHINE_TYPE == MachineType.DEFAULT || machineSettings.MACHINE_TYPE == MachineType.CLASSIC) {
                    machineGUI.EnableSpinButton();
                    machineGUI.spinButton.SetButtonText("STOP");
                }
            }
            setStickyWildEffects();
        }

        //The spin has ended (note that while spin has ended, there still might be additional animations to play)
        private void spinEnded() {
            // The background changed by a closed scatter screen is restored only once the free
            // spins are used up.
            if(spinService.getCurrentFreeSpins() <= 0)
            {
                IBackgroundChanger bg = getIBackgroundChanger();
                if (bg != null)
                {
                    bg.RestoreBackground();
                }
            }

            // Frees assets no longer referenced after each spin, such as those left by closed win
            // screens.
            Resources.UnloadUnusedAssets();

            foreach (var sideExperienceDisplayer in sideExperiencesList)
            {
                sideExperienceDisplayer.DisplaySideExperienceOnSpinEnd();
            }

            if(slidingOffer != null)
            {
                slidingOffer.Enable();
            }

            // Replaces the balance pre-deducted in performSpin with the player's real balance,
            // then takes the buttons out of the in-spin state.
            machineGUI.setFreeSpins(spinService.getCurrentFreeSpins());
            machineGUI.setBalance(player.getBalance());
            machineGUI.setButtonsToInSpinState(false, machineSettings.MACHINE_TYPE, machineSettings.ENABLE_STOP_SPIN);
            // Cleared before the auto-spin check so that spin() reaches performSpin instead of one
            // of its in-spin branches.
            isSpinning = false;
            updateBetButtonsState();
            compareBetToBalance();
            SoundManager.sharedManager().stopSpinSound();

            // Auto-spin starts the next spin directly from here. The free-spin check below still
            // runs in the same call after that spin has begun.
            if (IsInAutoSpinMode)
            {
                spin();
            }
            if (spinService.getCurrentFreeSpins() == 0) {
                // The unlock popup, the end of the scatter effect and the return to the default
                // background music happen only when no free spins remain.
                if (machineSettings.data.hasStageUnlockPopup)
                {
                    // check if ew machines were unlocked and display the unlock if needed
                    displayMachinesUnlocked();
                }
                machineView.setScatterEffect(false);
                SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("BackgroundDefault", machineSettings.MACHINE_TAG));
            }
        }

        /// <summary>
        /// Indicates whether the bet is higher than the balance pending on the current number of lines used. 
        /// </summary>
        private void compareBetToBalance()
        {
            ILabelFontChanger ILFCBet;
            // Each label is looked up on betLabel or totalBetLabel when set, and on the matching
            // label object otherwise. A missing ILabelFontChanger only logs a warning and leaves
            // that label as it is.
            if (machineGUI.betLabel == null)
            {
                ILFCBet = (ILabelFontChanger)machineGUI.betLabelObject.GetComponent(typeof(ILabelFontChanger));
            }
            else
            {
                ILFCBet = (ILabelFontChanger)machineGUI.betLabel.GetComponent(typeof(ILabelFontChanger));
            }

            ILabelFontChanger ILFCTotalBet;
            if (machineGUI.totalBetLabel == null)
            {
                ILFCTotalBet = (ILabelFontChanger)machineGUI.totalBetLabelObject.GetComponent(typeof(ILabelFontChanger));
            }
            else
            {
                ILFCTotalBet = (ILabelFontChanger)machineGUI.totalBetLabel.GetComponent(typeof(ILabelFontChanger));
            }
            
            
            if (ILFCBet != null)
            {
                // The bet is shown as unaffordable when the balance is below bet per line times
                // lines. For example, bet 20 on 25 lines costs 500, so a balance of 400 turns both
                // labels to the disabled colour.
                if (player.getBalance() < getBet() * getLines())
                {
                    ILFCBet.ChangeColorToDisabledBet();
                }
                else
                {
                    ILFCBet.RevertColorToEnabledBet();
                }

            }
            else
            {
                LogManager.sharedManager.LogWarnning("Unable to change color and font of the Bet Label");
            }

            if (ILFCTotalBet != null)
            {
                if (player.getBalance() < getBet() * getLines())
                {
                    ILFCTotalBet.ChangeColorToDisabledBet();
                }
                else
                {
                    ILFCTotalBet.RevertColorToEnabledBet();
                }

            }
            else
            {
                LogManager.sharedManager.LogWarnning("Unable to change color and font of the Total Bet Label");
            }


        }

        /// <summary>
        /// Reset the enabling of stopping spin
        /// </summary>
        private void onStopSpinAvailableToPerform() {
            // The view raises onStopSpinAvailable to clear this flag, so the next spin can be
            // stopped again.
            hasStopSpinOccured = false;
        }

        // The spin service has allowed a spin
        private void spinStarted(ISpinResult spinResult) {
            // Sticky wild overlays are refreshed at spin start as well as when the reel animation
            // ends.
            setStickyWildEffects();
            //Increase the spin counter, which counts spins until the next achievement screen needs to be presented.
            player.increaseEventCounter();

            if (experienceGainAnimator!=null)
            {
                float spinGain = (float)(spinResult.score / LevelComponent.getLevelUpNeededScore(player.getLevel()));
                // The score is read when the spin starts, and the label is only updated to it when
                // the experience animation's callback fires. Without an animator, the label
                // updates at once.
                long currentScore = player.getScore();
                experienceGainAnimator.ShowExperienceGainAnimation(spinGain, () =>
                {
                    machineGUI.setScore(currentScore, player.getLevel());
                });
            }
            else
            {
                machineGUI.setScore(player.getScore(), player.getLevel());
            }
        }


        private void Awake() {
            // Needed before the configuration prefab is loaded, since MACHINE_TAG and data decide
            // how the GUI and the prefab are found.
            this.machineSettings = GetComponent<MachineSettings>();
            // The GUI is taken from the inspector, else from machineGUIPrefab, else from the
            // "ClassicMachines" prefab when useMenuPrefab is set. That last one also anchors its
            // camera setter to the main camera, and all three are parented to this object.
            if (machineGUI == null) {
                if (machineGUIPrefab != null)
                {
                    machineGUI = Instantiate(machineGUIPrefab).GetComponent<MachineGUI>();
                    machineGUI.transform.parent = this.transform;
                }
                else if (machineSettings.data.useMenuPrefab)
                {
                    GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ClassicMachines", machineSettings.MACHINE_TAG);
                    GameObject obj = GameObject.Instantiate(prefab);
                    machineGUI = obj.GetComponent<MachineGUI>();
                    machineGUI.transform.parent = this.transform;

                    AnchoredCameraSetter camSetter = obj.GetComponent<AnchoredCameraSetter>();
                    camSetter.SetCamera(Camera.main);
                }

            }
            // The prefab is loaded by this machine's tag and instantiated. Its MachineSettings
            // replaces the reference, so quick spin, Start and every handler read the instantiated
            // configuration.
            GameObject machineConfigurationgameObject = ResourceManager.sharedManager.LoadPrefab("MachineConfiguration", machineSettings.MACHINE_TAG);
            machineConfigurationgameObject = Instantiate(machineConfigurationgameObject);
            machineSettings = machineConfigurationgameObject.GetComponent<MachineSettings>();
            machineConfigurationgameObject.transform.parent = this.transform;
           
            if (machineSettings.data.shouldDisableQuickSpin) 
            {
                machineGUI.disableQuickSpin();
            }
        }
        void Start() {
            LogManager.sharedManager.Log("[TIME-LOG] Machine started");
            SoundManager.sharedManager().LoadSpinSound(machineSettings.MACHINE_TAG);

            // Machine data is scoped by tag and holds the machine's own jackpot.
            this.machineData = new MachineData(this.machineSettings.MACHINE_TAG);
            machineGUI.setMachineSettings(machineSettings);

            // The machine jackpot is set only if none was set before. The player's stored jackpot
            // is used when it exceeds the configured starting value: with a start of 1,000,000 and
            // a player jackpot of 1,250,000, it starts at 1,250,000.
            if (!machineData.hasJackpotBeenSet() && machineSettings.JACKPOT_CONFIGURATION.hasJackpot)
            {
                if (player.hasJackpotSet() && machineSettings.JACKPOT_CONFIGURATION.initialJackpot < player.Jackpot)
                {
                    machineData.Jackpot = player.Jackpot;
                }
                else
                {
                    machineData.Jackpot = machineSettings.JACKPOT_CONFIGURATION.initialJackpot;
                }
            }
            // Progressive jackpots are seeded from configuration only once per player, while they
            // have not been set.
            if (!player.hasProgressiveJackpotBeenSet() && machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
            {
                setProgressiveJackpots();
            }

            // Debug builds use a debug spin service, cascading or not, and get a DebugMenu wired
            // to closeBonusScreen. Release builds choose between the cascading and standard
            // services by MACHINE_TYPE.
            if (Debug.isDebugBuild)
            {
                spinService = machineSettings.MACHINE_TYPE == MachineType.CASCADE ? new DebugCascadingSpinService(machineSettings, machineData) : new DebugSpinService(machineSettings, machineData);
                debugMenu = DebugMenu.Create((IDebugSpinService)spinService, player, closeBonusScreen, machineSettings.MACHINE_TAG);
                debugMenu.transform.parent = transform;
            }
            else if (machineSettings.MACHINE_TYPE == MachineType.CASCADE)
            {
                spinService = new CascadingSpinService(machineSettings, machineData);
            }
            else
            {
                spinService = new SpinService(machineSettings, machineData);
            }

            this.machineTableDimensions = machineSettings.MACHINE_TABLE_DIMENSIONS;
            machineView = MachineView.Create(machineSettings, this.gameObject.transform);
            if (machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
            {
                // Classic machines use a line-number score factor of 25 in the spin service.
                spinService.lineNumberScoreFactor = 25;
            }
            lineSystem = new LineSystem();
            spinService.setPlayer(player);
            // The saved bet index is raised to at least the index of MINIMUM_BET. For example, a
            // saved index of 1 with a minimum index of 3 starts at 3. It is not capped at the
            // level's maximum here.
            this.currentBet = player.getLastBetIndex();

            int minBetIndex = LevelComponent.getMinimumIndexbyAmount(machineSettings.MINIMUM_BET);
            if (currentBet < minBetIndex)
            {
                currentBet = minBetIndex;
            }

            hasStopSpin = machineSettings.ENABLE_STOP_SPIN;

            // View callbacks: spin start, result display, each win, follow-up spin requests,
            // stop-spin availability, end of reel animation, pause spots and spin end. OnDisable
            // removes the same handlers.
            machineView.onDisplayResult += onSpinResultDisplay;
            machineView.onWin += onWin;
            machineView.onSpinEnd += spinEnded;
            machineView.onSpinStart += spinStarted;
            machineView.onNextSpinRequest += onNextSpinRequest;
            machineView.onStopSpinAvailable += onStopSpinAvailableToPerform;
            machineView.onSpinAnimationEnd += spinAnimationEnded;
            machineView.onPauseSpot += onPauseSpot;


            //Setting different messages and functions of the GUI buttons
            machineGUI.onBetDownPressed += betDownPressed;
            // GUI buttons are routed to the bet, line, spin, store, settings and auto-spin
            // handlers below.
            machineGUI.onBetUpPressed += betUpPressed;
            machineGUI.onLinesUpPressed += linesUpPressed;
            machineGUI.onLinesDownPressed += linesDownPressed;
            machineGUI.onLinesPressed += linesPressed;
            machineGUI.onMaxBetPressed += maxBetPressed;
            machineGUI.onSpinPressed += spinPressed;
            machineGUI.onSpeedChangedDuringAutoSpin += onSpinspeedChanged;

            machineGUI.onCollectPressed += collectPressed;
            machineGUI.onMoreGamesPressed += moreGamesPressed;
            machineGUI.onOpenStorePressed += pressCoinStore;
            machineGUI.onSettingsPressed += openSettings;
            machineGUI.onPayTableButtonPressed += openPayTable;
            machineGUI.onAutoSpin += onAutoSpin;
            machineGUI.onAutoSpinStopped += StopAutoSpin;
            machineGUI.onMoreCoinsPressed += openFreeCoinsPromotionScreen;


            machineGUI.setBalanceImmediate(player.getBalance());
            machineGUI.setScore(player.getScore(), player.getLevel());
            machineGUI.setLevel(player.getLevel());
   
            // When line control is off, getLines ignores numOfCurrentLines. When it is on, the
            // count starts at the configured maximum.
            hasVariableLines = machineSettings.ENABLE_LINE_CONTROL;
            numOfCurrentLines = machineSettings.NUMBER_OF_LINES;



            if(GameConfig.data.HAS_LOBBY)
            {
                machineGUI.setMoreGamesButtonText("Lobby");
            }

            // Both line refreshes run before the bet refresh so that the total bet shown uses the
            // current line count.
            refreshGUILineInfo();
            updateLineButtonsState();
            refreshGUIBetInfo();
            updateBetButtonsState();

            //Initializing the machine display.

            MachineTableDimensions dims = machineSettings.MACHINE_TABLE_DIMENSIONS;
            // The initial reel contents come from the spin service's result set. Side experience
            // data is added to it before the view shows the symbols, and the same set later goes
            // to every displayer's DisplayInitialState.
            ResultSet set = spinService.getResultSet(dims.numOfColumns, dims.numOfRows);
            spinService.addInitialSideExperienceData(set);
            machineView.handleInitialData(set);
            machineView.showSymbols(set.actualSymbolsArray);
            // Created only here, so setStickyWildEffects does nothing before Start because of its
            // null check.
            StickyWildSymbols = new Dictionary<Vector2, GameObject>();

            autoRaiseBet = machineSettings.SHOULD_AUTO_RAISE_BET;

            //Handling the change of languages
            ResourceManager.sharedManager.onLanguageChange += onLanguageChange;

            // Collect updates are followed only in games without a lobby.
            if (!GameConfig.data.HAS_LOBBY)
            {
                //Handling the change in the collect value every time a coin is added to the balance
                AppEnvironment.instance.onCollectChange += collectChange;
            }

            // Classic machines do not show network interstitials. Promotions, sale promos and
            // special gifts are followed for every machine type.
            if (machineSettings.MACHINE_TYPE != MachineType.CLASSIC)
            {
                AdManager.instance.onShowNetworkInterstital += onShowInterstital;
            }
            AdManager.instance.onShowPromotion += onShowPromotion;
            AdManager.instance.onSalePromoDisplay += onSalePromoDisplay;

            AppEnvironment.instance.onSpecialGift += onSpecialGift;


            LoadingManager.sharedManager().setResourceRequestTag(machineSettings.MACHINE_TAG);

            // Rating prompts become a queued RateScreen popup, and the prompt texts are localized
            // again on each language change.
            SetupUnirate();
            dynamicNoMoreCoins = new DynamicNoMoreCoins();
            dynamicNoMoreCoins.pollServer(player);

            #region Side Experiences

            // Each enabled side experience adds one displayer. This order decides the order of
            // every later notification.
            if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
            {
                sideExperiencesList.Add(PuzzleSideExperienceDisplayer.Create(this.gameObject, machineSettings.MACHINE_TAG));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
            {
                GameObject backgroundImage = machineGUI.backgroundImage;
                if(backgroundImage == null) 
                {
                    // Falls back to the machine's Background when the GUI has no background image.
                    backgroundImage = Background;
                }
                sideExperiencesList.Add(WildDragonSideExperienceDisplayer.Create(this.gameObject, machineSettings, backgroundImage, machineGUI.symbolsCollection));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
            {
                sideExperiencesList.Add(GenieSideExperienceDisplayer.Create(this.gameObject, machineSettings));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasExpandedWilds)
            {
                sideExperiencesList.Add(WildExpandedSideExperienceDisplayer.Create(this.gameObject, machineSettings));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
            {
                sideExperiencesList.Add(WildMultiplierSideExperienceDisplayer.Create(this.gameObject, machineSettings));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
            {
                sideExperiencesList.Add(MatchAnySideExperienceDisplayer.Create(this.gameObject, machineSettings));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
            {
                sideExperiencesList.Add(SymbolSideBarSideExperienceDisplayer.Create(this.gameObject, machineSettings.MACHINE_TAG, machineGUI.getWinTextPosition()));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasCoinRain)
            {
                sideExperiencesList.Add(new CoinRainDisplayer(machineSettings.MACHINE_TAG));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
            {
                sideExperiencesList.Add(FreeSpinsConstReelChangeDisplayer.Create(this.gameObject, machineSettings));
            }
            #endregion

            if (machineSettings.SpecialEffects.hasExperienceGainAnimation)
            {
                // Both animators start at the spin button or win text position taken from the GUI.
                experienceGainAnimator = new StarsExperienceGainAnimation(machineGUI.getSpinButtonPosition(), machineGUI.getLevelStarTransform(), machineSettings.MACHINE_TAG);
            }

            if (machineSettings.SpecialEffects.showLineWinAmount)
            {
                lineWinGainAnimator = new LineWinGainAnimator(machineGUI.getWinTextPosition(), machineSettings.MACHINE_TAG);
            }
            // Each displayer shows its initial state from the same result set the view displayed.
            foreach (var sideExperienceDisplayer in sideExperiencesList)
            {
                sideExperienceDisplayer.DisplayInitialState(set);
            }

            #region Progressive Jackpot Screen

            // The progressive jackpot screen gets a jackpot symbol built from the reel system. Its
            // callback turns a required bet amount into the matching bet index and applies it only
            // if that index is within the level's maximum.
            if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
            {
                GameObject jackpotPrefab = ResourceManager.sharedManager.LoadPrefab("ProgressiveJackpotScreen", machineSettings.MACHINE_TAG);
                GameObject jackpotInstance = Instantiate(jackpotPrefab);
                ProgressiveJackpotScreen jackpotScreen = jackpotInstance.GetComponent<ProgressiveJackpotScreen>();
                jackpotInstance.transform.parent = this.transform;

                var jackpotSymbol = machineView.getReelSystem().InstantiateSymbol(machineSettings.MACHINE_TAG);
                jackpotSymbol.setSymbol((int)OddsData.SYMBOLS.JACKPOT, machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.JACKPOT), machineSettings.HEIGHT_CONFIGURATION);

                jackpotScreen.init(GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.progressiveJackpots, player, jackpotSymbol, (bet) =>
                {
                    var otherBetIndex = LevelComponent.getMinimumIndexbyAmount(bet);
                    var maxBetIndex = getMaximalBetIndex();
                    if (otherBetIndex <= getMaximalBetIndex())
                    {
                        currentBet = otherBetIndex;

                        refreshGUIBetInfo();
                        updateBetButtonsState();
                    }
                });
            }

            #endregion

            // After setup the loading transition ends and an enter-machine promotion is requested.
            AdManager.instance.endTransition();
            //try to show a promotion
            AdManager.instance.showPromotion(AdManager.ENTER_MACHINE_SLIDER_PLACEMENT);
            LogManager.sharedManager.Log("[TIME-LOG] Machine screen displayed");
        }


        void onShowPromotion(IPromotionData data, string placement)
        {
            // Only one sliding offer is kept. Any further Sliding_Offer promotions are ignored
            // while one exists, and other promotion types go through the popup queue instead.
            if (data.promotionType.Equals("Sliding_Offer"))
            {
                if(slidingOffer == null)
                {
                    GameObject slidingOfferPrefab = ResourceManager.sharedManager.LoadPrefab(data.prefabName, machineSettings.MACHINE_TAG);
                    GameObject slidingOfferInstance = GameObject.Instantiate(slidingOfferPrefab);
                    slidingOffer = slidingOfferInstance.GetComponent<SlidingOffer>();
                    slidingOffer.transform.parent = transform;
                    // A loaded texture builds the offer; a failed load closes it.
                    data.loadPromotionTexture((texture) =>
                    {
                        slidingOffer.Construct(texture, data, player);
                    }
                    , () =>
                    {
                        slidingOffer.Close();
                    });
                    // A purchase from the offer credits the coins and reports the purchase with
                    // the sliding offer source and its placement.
                    slidingOffer.onPurchase = (pack, reciept) =>
                    {
                        onPurchasePromotionScreen(pack, reciept, placement);
                        CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.SLIDING_OFFER_SOURCE, placement);
                    };

                    // the spot display may occur after the scren is displayed, thus the call to pause may 
                    // occur after onPauseSpot has been executed (which would immidiatelly display the slidingOffer)
                    if(isSpinning) {
                        slidingOffer.Disable();
                    }
                }
            }
            else
            {
                // When the queued promotion launches, its texture is loaded. Pack_Screen
                // promotions get a purchase handler and fb_connection_promotion screens get the
                // Facebook connect reward.
                addPauseLauncher(data.prefabName, (screen) => {
                    var promotionScreen = screen.gameObject.GetComponent(typeof(IPromotionScreen)) as IPromotionScreen;
                    data.loadPromotionTexture((textrue) =>
                    {
                        LogManager.sharedManager.Log("Display " + data.promotionName);

                        AnalyticsManager.sharedManager().reportEvent("Invoke Promotion " + data.promotionName, null);
                        promotionScreen.Construct(textrue, data, player);
                    }
                   , () =>
                   {
                       promotionScreen.Close();
                   });
                    if (data.promotionType.Equals("Pack_Screen"))
                    {
                        (promotionScreen as SinglePackScreen).onPurchase = (pack, reciept) =>
                        {
                            onPurchasePromotionScreen(pack, reciept, placement);
                            CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.SINGLE_PACK_SOURCE, placement);
                        };

                    }
                    else if (data.promotionType.Equals("fb_connection_promotion"))
                    {
                        (promotionScreen as FacebookPromotionScreen).onFacebookConnectDone = onFacebookConnectFBPromotionScreen;
                    }
                });
            }
        }

        void onFacebookConnectFBPromotionScreen(long coins)
        {
            // Plays the purchase sound and credits the coins to both the player and the displayed
            // balance.
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("MoreCoinsPurchaseEffect", machineSettings.MACHINE_TAG));
            player.addBalance(coins);
            machineGUI.addToDisplayedBalance(coins);
        }


        void onPurchasePromotionScreen(CoinPackData pack, string reciept, string placement)
        {
            // Credits the pack's total coins to the player and to the displayed balance.
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("MoreCoinsPurchaseEffect", machineSettings.MACHINE_TAG));
            player.addBalance(pack.totalCoins);
            machineGUI.addToDisplayedBalance(pack.totalCoins);
        }

        void onShowInterstital(UnityEngine.Texture2D texture, InterstitialData ad)
        {
            // Queued like any popup. When launched, the interstitial is loaded into the screen and
            // reported as shown.
            addPauseLauncher("Interstitial", (screen) => {
                var interstitialScreen = screen.GetComponentInParent<InterstitialScreen>();
                interstitialScreen.loadInterstitial(texture, ad, player);
                InterstitialManager.sharedManager().reportInterstitialShown(player, ad.placement, InterstitialManager.InterstitialSource.MELRIRIA);

            });

        }

        void onSalePromoDisplay(UnityEngine.Texture2D texture)
        {
            LogManager.sharedManager.Log("[SalePromo] MelriRia.onSalePromoDisplay");
            // The sale promo is queued only when the coin store is not already open.
            if(!CoinStoreManager.instance.isCoinStoreOpen)
            {
                addPauseLauncher("SaleScreen", (screen) => {
                    AnalyticsManager.sharedManager().reportEvent("salePromoDisplayed", null);
                    var salePromo = screen.GetComponentInParent<SalePromoScreen>();
                    salePromo.loadImage(texture);
                    salePromo.onSalePromoBuy = (salePromoScreen) =>
                    {
                    // The buy button opens the coin store only if none is open. When a store
                    // opens, closing it also closes the promo.
                    if (CoinStoreManager.instance.isCoinStoreOpen)
                    {
                        LogManager.sharedManager.LogError("Unable to open coin store Screen. A Coin Store screen instance is already running");
                        return;
                    }

                    AnalyticsManager.sharedManager().reportEvent("salePromoBuyClicked", null);
                        var coinStore = tryOpenCoinStore();
                        if (coinStore != null)
                        {
                            coinStore.onCoinStoreClosed += () => salePromo.onClose();
                            
                        }

                    };

                    salePromo.onSalePromoClosed = () => { };
                });
            }
        }


        void onSpecialGift(SpecialGift specialGift)
        {
            // The gift screen prefab is loaded first but instantiated only once the gift texture
            // is ready. Level and balance labels are refreshed when the screen closes, or at once
            // if the texture fails.
            var specialGiftScreen = ResourceManager.sharedManager.LoadPrefab("GiftGivenScreen");
            specialGift.loadPromotionTexture(() =>
            {

                var popup = Instantiate(specialGiftScreen);
                var screen = popup.GetComponent<SpecialGiftScreen>();
                screen.Show(specialGift, () => {
                    machineGUI.setLevel(player.getLevel());
                    machineGUI.setBalance(player.getBalance());
                });
            }
          , () =>
          {
              machineGUI.setLevel(player.getLevel());
              machineGUI.setBalance(player.getBalance());
          });
        }

        public void onFreeCoinsVideoPromotionSeen(int reward)
        {
            // Public reward hook for the free coins video. The balance label is set to the new
            // real balance rather than adding to the displayed value.
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("MoreCoinsPurchaseEffect", machineSettings.MACHINE_TAG));
            player.addBalance(reward);
            machineGUI.setBalance(player.getBalance());
        }

        private void addPauseLauncher(string prefabName, Action<Screen> launchAction)
        {
            // A launcher is shown at once only when the reels are idle and it is the only one
            // queued. Otherwise it waits: for example, two popups added while idle show the first
            // at once and the second only after the first closes.
            var launcher = new ScreenLauncher(prefabName, machineSettings.MACHINE_TAG, launchAction);
            preSpinSpotDisplays.Enqueue(launcher);
            if(!isSpinning)
            {
                if(preSpinSpotDisplays.Count == 1)
                {
                    onPauseSpot();
                }
            }
        }

        private void onPauseSpot()
        {
            // wasLaunched keeps the head from launching again if the view reaches another pause
            // spot while it is still shown. With an empty queue, a paused view is resumed so the
            // spin can go on.
            if(0 < preSpinSpotDisplays.Count)
            {
                var launcher = preSpinSpotDisplays.Peek();
                if(!launcher.wasLaunched)
                {
                    machineView.Pause();
                    launcher.Launch(() =>
                    {
                        preSpinSpotDisplays.Dequeue();
                        onPauseSpot();
                        
                    });
                }
            }
            else if(machineView.isPaused())
            {
                machineView.Continue();
            }
        }

        private void onAutoSpin()
        {
            // Auto-spin starts only when idle. Pressing it during a spin stops all reels instead.
            if (!isSpinning)
            {
                IsInAutoSpinMode = true;
                machineView.setIsAutoSpinOn(true);
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("AutoClickStart", machineSettings.MACHINE_TAG));
                machineGUI.showAutoSpin();
                spin();
            }
            else
            {
                StopSpin(eReel.All);
            }
        }

        private void onLanguageChange(object sender, EventArgs e)
        {
            setupUnirateMessages();
        }

        /// <summary>
        /// Sets the progressive jackpots at the start of the playing session
        /// </summary>
        void setProgressiveJackpots()
        {
            // Seeds each configured progressive jackpot with its starting value. Types other than
            // bronze, silver and gold are skipped.
            foreach (ProgressiveJackpotParams jackpotParams in GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.progressiveJackpots)
            {
                switch (jackpotParams.jackpotType)
                {
                    case eJackpotType.BRONZE:
                        player.BronzeJackpot = jackpotParams.initialJackpot;
                        machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.BronzeJackpot);
                        break;
                    case eJackpotType.SILVER:
                        player.SilverJackpot = jackpotParams.initialJackpot;
                        machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.SilverJackpot);
                        break;
                    case eJackpotType.GOLD:
                        player.GoldJackpot = jackpotParams.initialJackpot;
                        machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.GoldJackpot);
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Setup UniRate on the messages displayed
        /// </summary>
        void setupUnirateMessages()
        {
            // Each UniRate label is localized, and the rate button, title and message have the app
            // name inserted.
            UniRate.Instance.cancelButtonLabel = LocalizationManager.sharedManager.GetTextValue("Cancel_Button");
            UniRate.Instance.remindButtonLabel = LocalizationManager.sharedManager.GetTextValue("Remind_Later_Button");
            UniRate.Instance.rateButtonLabel = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate_button_Rate_GameName"), GameConfig.data.APP_NAME); ;
            UniRate.Instance.messageTitle = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate_button_Rate_GameName"), GameConfig.data.APP_NAME);
            UniRate.Instance.message = string.Format(LocalizationManager.sharedManager.GetTextValue("Alert_GameName_Recommended_Update"), GameConfig.data.APP_NAME);
        }

        void SetupUnirate()
        {
            // UniRate's prompt is routed to ShowRateWindow, which queues the rate screen instead
            // of showing it at once.
            UniRate.Instance.OnPromptedForRating += new UniRate.OnPromptedForRatingDelegate(ShowRateWindow);
            setupUnirateMessages();
        }

        void ShowRateWindow()
        {
            string screenName = "RateScreen";
            // The queued rate screen only reports the request when it is launched.
            addPauseLauncher(screenName, (screen) => 
            {
                AnalyticsManager.instance.reportEvent("AskToRate", null);
            });

        }


        void collectChange(string newCollectString, bool canCollect)
        {
            // Mirrors the collect availability and its text on the collect button.
            machineGUI.setCollectState(canCollect, newCollectString);
        }

        /// <summary>
        /// Called when the collect button was pressed. This button causes the addition of a coin to the player's balance.
        /// This is an addition to PLAY money and not real money as this achievement is unlocked by play.
        /// the additional coins will be lost as soon as the player level's up.
        /// </summary>
        void collectPressed()
        {
            // Acts only when collecting is allowed. It updates the balance label, shoots coins
            // from the collect button to the balance label, then checks the bet colours against
            // the new balance.
            if (AppEnvironment.instance.canCollect())
            {
                AppEnvironment.instance.Collect();
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("MoreCoinsPurchaseEffect", machineSettings.MACHINE_TAG));
                machineGUI.setBalance(player.getBalance(), 2);
                Tools.ShootCoinsAt(machineGUI.collectButton.transform.position, machineGUI.getBalanceLabelPosition(), 2, 20, this);
                compareBetToBalance();
            }
        }

        /// <summary>
        /// Stops the auto-spin - whether it was initiated by the player or when some achievement event has occured.
        /// </summary>
        void StopAutoSpin()
        {
            // Does nothing when auto-spin is already off, so the several places that call it can
            // do so freely.
            if (IsInAutoSpinMode)
            {
                IsInAutoSpinMode = false;
                machineView.setIsAutoSpinOn(false);
                machineGUI.disableAutoSpin();
            }
        }

        /// <summary>
        /// Updates the state of the buttons related to the bet
        /// </summary>
        void updateBetButtonsState()
        {
            // Bet up is enabled below the maximum, bet down above the MINIMUM_BET index, and max
            // bet unless already at the maximum. For example, with 7 bets at this level the
            // maximum is 6, so at index 6 only bet down stays enabled.
            int maximumBetIndex = getMaximalBetIndex();

            //Update bet buttons state
            bool canRaiseBet = currentBet < maximumBetIndex;
            bool canLowerBet = currentBet > LevelComponent.getMinimumIndexbyAmount(machineSettings.MINIMUM_BET);
            bool canUseMaxBet = !(currentBet == maximumBetIndex);

            setBetUpState(canRaiseBet);
            setBetDownState(canLowerBet);
            setMaxBetState(canUseMaxBet);
        }

        /// <summary>
        /// Update the state of the two buttons related to number of paylines in the game
        /// </summary>
        void updateLineButtonsState()
        {
            // The total bet changes with the line count, so bet info is refreshed too. Lines up is
            // enabled below NUMBER_OF_LINES and lines down above 1.
            refreshGUIBetInfo();
            bool canAddLines = numOfCurrentLines < machineSettings.NUMBER_OF_LINES;
            bool canRemoveLines = numOfCurrentLines > 1;
            setLineUpState(canAddLines);
            setLineDownState(canRemoveLines);
        }

        /// <summary>
        /// Sets the state of the lines up button - if clicked the lines added up, up to a certain value.
        /// </summary>
        void setLineUpState(bool state)
        {
            machineGUI.setLineUpButtonState(state);
        }

        /// <summary>
        /// Sets the state of lines down button.
        /// </summary>
        void setLineDownState(bool state)
        {
            machineGUI.setLineDownButtonState(state);
        }

        /// <summary>
        /// Returns the maximal bet index.
        /// </summary>
        /// <returns>The maximal bet index.</returns>
        int getMaximalBetIndex()
        {
            // One less than the number of bets the current level allows.
            return machineSettings.GetPossibleBets(player.getLevel()).Count - 1;
        }
        /// <summary>
        /// Sets the state of the bet up button
        /// </summary>
        void setBetUpState(bool state)
        {
            machineGUI.setBetUpButtonState(state);
        }

        /// <summary>
        /// Sets the state of the bet down button
        /// </summary>
        void setBetDownState(bool state)
        {
            machineGUI.setBetDownButtonState(state);
        }

        /// <summary>
        /// Sets the state of the max bet button
        /// </summary>
        void setMaxBetState(bool state)
        {
            
            machineGUI.setMaxBetButtonState(state);
        }

        /// <summary>
        /// Called when the bet down button or the down arrow was pressed
        /// </summary>
        void betDownPressed()
        {
            // Lowers the bet, refreshes the labels and buttons, saves the index and reports the
            // new bet amount.
            lowerBet();
            refreshGUIBetInfo();
            updateBetButtonsState();
            player.setLastBetIndex(currentBet);
            var betDownEvent = new Dictionary<string, string>
            {
                {"Bet", getBet().ToString()}
            };
            AnalyticsManager.sharedManager().reportEvent("Bet_Down", betDownEvent);
        }

        void refreshJackpots()
        {
            // Each progressive jackpot is marked active only when the per-line bet reaches its
            // minimumBet.
            var bet = getBet();
            foreach (ProgressiveJackpotParams req in GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.progressiveJackpots)
            {
                machineGUI.setProgressiveJackpotStatus(req.jackpotType, bet >= req.minimumBet);
            }
        }


        /// <summary>
        /// Called when the pressed lines button was pressed
        /// </summary>
        void linesPressed()
        {
            // The single lines button cycles: past NUMBER_OF_LINES it wraps to 1, so with 20 lines
            // a press at 20 gives 1. Any win display is stopped and the active lines are shown.
            if (machineSettings.ENABLE_LINE_CONTROL)
            {
                numOfCurrentLines++;
                if (numOfCurrentLines > machineSettings.NUMBER_OF_LINES)
                {
                    numOfCurrentLines = 1;
                }
                refreshGUIBetInfo();
                refreshGUILineInfo();
                updateLineButtonsState();
                machineView.StopWinCoroutine();
                machineView.ShowAllActiveLines(numOfCurrentLines);
            }

        }

        /// <summary>
        /// Called when the lines up button was pressed
        /// </summary>
        void linesUpPressed()
        {
            // Lines up stops at NUMBER_OF_LINES instead of wrapping.
            if (machineSettings.ENABLE_LINE_CONTROL)
            {
                numOfCurrentLines++;
                if (numOfCurrentLines > machineSettings.NUMBER_OF_LINES)
                {
                    numOfCurrentLines = machineSettings.NUMBER_OF_LINES;
                }
                refreshGUIBetInfo();
                refreshGUILineInfo();
                updateLineButtonsState();
                machineView.StopWinCoroutine();
                machineView.ShowAllActiveLines(numOfCurrentLines);
            }

        }

        /// <summary>
        /// Called when the lines down button was pressed
        /// </summary>
        void linesDownPressed()
        {
            if (machineSettings.ENABLE_LINE_CONTROL)
            {
                // Lines down stops at 1.
                numOfCurrentLines--;
                if (numOfCurrentLines < 1)
                {
                    numOfCurrentLines = 1;
                }
                refreshGUIBetInfo();
                refreshGUILineInfo();
                updateLineButtonsState();
                machineView.StopWinCoroutine();
                machineView.ShowAllActiveLines(numOfCurrentLines);
            }

        }

        /// <summary>
        /// Updates the number of lines label
        /// </summary>
        void refreshGUILineInfo()
        {
            machineGUI.setLines(numOfCurrentLines);
        }
        /// <summary>
        /// Updates the bet and total bet labels
        /// </summary>
        void refreshGUIBetInfo()
        {
            // The total bet is the per-line bet times the lines. Progressive jackpot states and
            // the label colours are updated with it.
            machineGUI.setBet(getBet());
            machineGUI.setTotalBet(getBet() * getLines());
            if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
            {
                refreshJackpots();
            }
            compareBetToBalance();

        }

        /// <summary>
        /// Called when the bet up button or the up arrow was pressed
        /// </summary>
        void betUpPressed()
        {
            // Raising and max bet share handleBetChange, so both report the Bet_Up event.
            raiseBet();
            handleBetChange();
        }

        /// <summary>
        /// Called when the max-bet button is pressed
        /// </summary>
        void maxBetPressed()
        {
            raiseBetToMaximum();
            handleBetChange();
        }
        /// <summary>
        /// Handle a bet changing resulting from a bet buttons click
        /// </summary>
        void handleBetChange()
        {
            // Refreshes the labels and buttons, saves the new index for later visits and reports
            // the new per-line bet.
            refreshGUIBetInfo();
            updateBetButtonsState();
            player.setLastBetIndex(currentBet);
            var betUpEvent = new Dictionary<string, string>
            {
                {"Bet", getBet().ToString()}
            };
            AnalyticsManager.sharedManager().reportEvent("Bet_Up", betUpEvent);
        }

        /// <summary>
        /// Called when the info button is pressed
        /// </summary>
        void infoPressed()
        {
            GameObject infoPrefab = ResourceManager.sharedManager.LoadPrefab("PayTableScreen", machineSettings.MACHINE_TAG);
            Instantiate(infoPrefab);

            AnalyticsManager.sharedManager().reportEvent("InfoScreenOpened", null);
        }
        /// <summary>
        /// Called when the more games button is pressed
        /// </summary>
        void moreGamesPressed()
        {
            // With a lobby, this leaves the stage through the exit flow. Without one, the ad
            // manager supplies the more-games data and the screen is queued as a popup.
            if(GameConfig.data.HAS_LOBBY)
            {
                OnExitStage((shouldExitStage) =>
                {
                    if (shouldExitStage)
                    {
                        ExitStage();
                    }
                });
            }
            else 
            {
                AdManager.instance.showMoreGames( (background, textures) =>
                {
                    addPauseLauncher("MoreGames", (screen) =>
                    {
                        var moreGamesScreen = screen.GetComponentInParent<MoreGamesScreen>();
                        var moreGamesData = AdManager.instance.getMoreGamesTilesList();
                        moreGamesScreen.loadMoreGames(moreGamesData, textures, background);    
                    });
                    
                });
            }
        }


        /// <summary>
        /// This is a cover to initialize the stage exiting protocol.
        /// first, we check if we need to notify the player if he is about to leave the current state while having some sort of achievement and 
        /// lose it (experience, scatter)
        /// once we get the decision (exit stage or not) we notify whoever may care and we let the player know of his new coins.
        /// </summary>
        private void OnExitStage(Action<bool> ExitStageDecision)
        {
            // there are some variables of this current status that the player would like to know before leaving.
            bool shouldPromptProgressLossOnExit = false;

            // One displayer wanting the prompt is enough to ask the player before leaving.
            foreach (var sideExperienceDisplayer in sideExperiencesList)
            {
                if (sideExperienceDisplayer.shouldPromptProgressLossOnExit())
                {
                    shouldPromptProgressLossOnExit = true;
                    break;
                }
            }

            if (shouldPromptProgressLossOnExit)
            {
                // The dialog passes yes or no to the decision callback. Without the dialog, the
                // exit goes ahead at once.
                Dialog dialog = DialogManager.sharedManager().displayDialog("PROGRESSLOST", "ARE YOU SURE YOU WANT TO LEAVE", "YES", "NO", machineSettings.MACHINE_TAG);
                dialog.onButton1Press = () => ExitStageDecision(true);
                dialog.onButton2Press = () => ExitStageDecision(false);
            }
            else
            {
                ExitStageDecision(true);
            }
        }

        private void CleanupBeforeExit()
        {
            // Lets each side experience handle the machine being left.
            foreach (var sideExperience in sideExperiencesList)
            {
                sideExperience.OnMachineExit();
            }
        }

        /// <summary>
        /// Leaves the machine and returns to the lobby stage.
        /// </summary>
        private void ExitStage()
        {
            // With a stage loader, the machine loads FIRST_STAGE and passes the previous stage
            // name, replaced by FIRST_STAGE when that stage is not a Lobby bundle. Without a stage
            // loader, it replaces the current stage with FIRST_STAGE.
            AdManager.instance.showPromotion(AdManager.EXIT_MACHINE_PLACEMENT);
            CleanupBeforeExit();
            if (GameConfig.data.HAS_STAGE_LOADER)
            {
                string previousStageName = AppEnvironment.instance.PreviousStageName;
                if (GameConfig.data.getStageConfiguration(previousStageName).assetBundleType != AssetBundleType.Lobby)
                {
                    previousStageName = GameConfig.data.FIRST_STAGE;
                }
                LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, previousStageName, StageOpenTriggerType.OpenedFromAnotherStage);
            }
            else
            {
                AppEnvironment.instance.ReplaceStage(GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OpenedFromAnotherStage);
            }
        }

        /// <summary>
        /// tries to instianciate a Coin Store screen from a prefab.
        /// we will decide which one to load based on wether the player has already made a purchase or not.
        /// </summary>
        /// <returns>The instance of the ICoinStoreScreen or null if one is already insantiated</returns>
        private ICoinStoreScreen tryOpenCoinStore()
        {
            // getCoinStore may return null, and then nothing is wired up. A purchase shoots coins
            // from the bought item to the balance label at the item's depth, credits the coins and
            // reports the purchase.
            var coinStore = CoinStoreManager.instance.getCoinStore(machineSettings.MACHINE_TAG, this.gameObject);
            if(coinStore != null)
            {
                coinStore.onStorePurchase = (pack, reciept) =>
                {
                UnityEngine.Vector3 purchasedItemPosition = coinStore.PurchasedItemPosition - new Vector3(0, 0, 1);
                UnityEngine.Vector3 animationDestination = new Vector3(machineGUI.getBalanceLabelPosition().x, machineGUI.getBalanceLabelPosition().y, purchasedItemPosition.z);
                Tools.ShootCoinsAt(purchasedItemPosition, animationDestination, 1, 7, this);
                player.addBalance(pack.totalCoins);
                machineGUI.setBalance(player.getBalance());
                CoinStoreManager.ReportPurchase(player, pack, reciept, coinStore.type.ToString(), CoinStoreManager.COINSTORE_SOURCE);
                };
                coinStore.onCoinStoreClosed += () => { };
            }
            return coinStore;
        }

        /// <summary>
        /// wrapper method for try to open coin store.
        /// </summary>
        void pressCoinStore()
        {
            tryOpenCoinStore();
        }

        /// <summary>
        /// Piece of method needed to decide wether the dynamic coin store is to be displayed or a regular coin store
        /// coutner to suggest to the player that we know that he has ran out of coins and there is a way out.
        /// </summary>
        void openNoMoreCoins()
        {
            // Ads and promotions are requested first. Then the first available option is shown:
            // the dynamic no-more-coins screen if it is ready, the coin store if it can be shown,
            // or else the alert.
            AdManager.instance.ShowInterstitial(AdManager.NO_MORE_COINS_PLACEMENT, true);
            AdManager.instance.showPromotion(AdManager.NO_MORE_COINS_PLACEMENT);
            if (dynamicNoMoreCoins.isReadyToDisplay)
            {
                var packs = dynamicNoMoreCoins.getCoinPacks();
                var noMoreCoinsScreen = DynamicNoMoreCoinsScreen.Create(packs, transform, machineSettings.MACHINE_TAG);
                dynamicNoMoreCoins.loadDynamicNoMoreCoinsTexture((texture) =>
                {
                    noMoreCoinsScreen.Construct(texture);
                }
                , () =>
                {
                    noMoreCoinsScreen.Close();
                });
                // The dynamic screen can open the full coin store, and its own purchases credit
                // the balance and report with the dynamic source.
                noMoreCoinsScreen.onOpenCoinStore = () => tryOpenCoinStore();
                noMoreCoinsScreen.onPurchase = (pack, reciept) =>
                {
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("MoreCoinsPurchaseEffect", machineSettings.MACHINE_TAG));
                    player.addBalance(pack.totalCoins);
                    machineGUI.setBalance(player.getBalance());
                    CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.DYNAMIC_NO_MORE_COINS_SOURCE, AdManager.NO_MORE_COINS_PLACEMENT);
                };
            }
            else if (CoinStoreManager.instance.canStoreBeDsiplayed)
            {
                var coinStore = tryOpenCoinStore();
            }
            else
            {
                Dialog NoMoreCoinsAlert;
                NoMoreCoinsAlert = DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, NO_MORE_COINS_TEXT, "OK", machineSettings.MACHINE_TAG);
            }
        }
        #region DisplaySymbols

        IEnumerator showWinScatter(IWin win)
        {
            // A retrigger applies when free spins remain beyond this win, meaning the player is
            // already in free spins. With a configured retrigger, the win's spins are replaced by
            // it: 12 current including a win of 8, with a retrigger of 5, gives 12 - 8 + 5 = 9.
            if (machineSettings.data.scatterConfiguration.hasRetrigger)
            {
                var winAmount = win.getWinAmount();
                if (spinService.getCurrentFreeSpins() - winAmount > 0)
                {
                    if (machineSettings.data.scatterConfiguration.freeSpinsRetrigger > 0)
                    {
                        spinService.decreaseFreeSpinsFromSpinResult((int)((ScatterWin)win).getWinAmount());
                        machineGUI.addedFreeSpinsAnimation(machineSettings.data.scatterConfiguration.freeSpinsRetrigger);
                        spinService.addFreeSpinsToSpinResult(machineSettings.data.scatterConfiguration.freeSpinsRetrigger);
                    }
                    else
                    {
                        // Without a configured retrigger, the win's own spins stay counted and
                        // only their animation is shown.
                        machineGUI.addedFreeSpinsAnimation((int)win.getWinAmount());
                    }
                    // A retrigger shows no scatter screen. After half a second the counter is
                    // updated, the view continues and the coroutine ends.
                    yield return new WaitForSeconds(0.5f);

                    machineGUI.setFreeSpins(spinService.getCurrentFreeSpins());
                    machineView.Continue();
                    yield break;
                }
            }

            // On a first trigger, the scatter scene is optionally loaded. When the scatter screen
            // closes, the free spins are adjusted by the win's DecreaseFreeSpins and
            // AdditionalFreeSpins, the background changes and the view continues.
            if (machineSettings.data.useScenesInsteadOfScreens)
            {
                AsyncOperation scene = Application.LoadLevelAdditiveAsync(machineSettings.data.scatterConfiguration.scatterSceneName);
                yield return scene;
            }
            ScatterWinScreenFactory.Create(machineSettings, win, this.gameObject, (scatterWin) => 
            {
                spinService.decreaseFreeSpinsFromSpinResult(((ScatterWin) win).DecreaseFreeSpins);
                spinService.addFreeSpinsToSpinResult((((ScatterWin) win).AdditionalFreeSpins));
                machineGUI.setFreeSpins(spinService.getCurrentFreeSpins());
                IBackgroundChanger bg = getIBackgroundChanger();
                if (bg != null)
                {
                    bg.ChangeBackground();
                }
				machineView.Continue();
            });
        }

        void setStickyWildEffects()
        {
            bool didInstantiateWild = false;

            // Applies only to DEFAULT machines with sticky wilds enabled, and only after Start has
            // created the overlay dictionary.
            if (machineSettings.MACHINE_TYPE == MachineType.DEFAULT)
            {
                if (machineSettings.ENABLE_STICKY_WILDS && StickyWildSymbols != null)
                {
                    SpinService spinServiceDefault = spinService as SpinService;
                    var reelList = machineView.getReelSystem().reelsList;
                    List<string> wildSymbolNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
                    // While wilds stick, each wild on the grid gets one overlay symbol placed one
                    // unit nearer the camera, keyed by reel and position so it is not created
                    // twice. The spawn sound is loaded only for the first new overlay in a call.
                    if (spinServiceDefault.stickWilds)
                    {
                        for (int reel = 0; reel < reelList.Count; reel++)
                        {
                            for (int rel = 0; rel < reelList[reel].symbolList.Count; rel++)
                            {
                                if (StickyWildSymbols.ContainsKey(new Vector2(reel, rel)))
                                {
                                    continue;
                                }
                                else if (reelList[reel].symbolList[rel].symbolIndex == (int)OddsData.SYMBOLS.WILD)
                                {

                                    AudioClip wildSound = null;
                                    if (!didInstantiateWild)
                                    {
                                        wildSound = ResourceManager.sharedManager.LoadSound("WildSpawn", machineSettings.MACHINE_TAG);
                                        didInstantiateWild = true;
                                    }

                                    var symbol = machineView.getReelSystem().InstantiateSymbol(machineSettings.MACHINE_TAG);
                                    var symbol_go = symbol.gameObject;
                                    symbol_go.transform.position = reelList[reel].symbolList[rel].transform.position + new Vector3(0, 0, -1);

                                    symbol.setSymbol((int)OddsData.SYMBOLS.WILD, wildSymbolNames, machineSettings.HEIGHT_CONFIGURATION);
                                    SymbolAnimator.StickyWildSpinEffect(symbol_go);
                                    SymbolAnimator.AddStickyWildLightEffect(symbol_go, machineSettings.MACHINE_TAG);
                                    StickyWildSymbols.Add(new Vector2(reel, rel), symbol_go);
                                    SoundManager.sharedManager().playEffectFromClip(wildSound);
                                }
                            }
                        }
                        // Every overlay, old or new, gets the spin effect again.
                        foreach (var go in StickyWildSymbols.Values)
                        {
                            SymbolAnimator.StickyWildSpinEffect(go);
                        }
                    }
                    else
                    {
                        // When wilds stop sticking, all overlays are destroyed and the dictionary
                        // is cleared.
                        foreach (var go in StickyWildSymbols.Values)
                        {
                            machineView.getReelSystem().DestroySymbol(go);
                        }
                        StickyWildSymbols.Clear();
                    }
                }
            }


        }

        void showFlyingSack(long winAmount, SackWinType sackType)
        {

            GameObject prefab = null;
            // The prefab is picked by sack size. Any other size, or a prefab that cannot be found,
            // logs an error and releases the keyed pause so the view can go on.
            if (sackType == SackWinType.SMALL)
            {
                prefab = ResourceManager.sharedManager.LoadPrefab("FlyingSackScreen", machineSettings.MACHINE_TAG);
            }
            else if (sackType == SackWinType.BIG)
            {
                prefab = ResourceManager.sharedManager.LoadPrefab("BigFlyingSackScreen", machineSettings.MACHINE_TAG);
            }
            if (prefab == null)
            {
                LogManager.sharedManager.LogError("Cannot find flying sack prefab");
                machineView.Continue(stallKeyPause);
                return;
            }
            GameObject g = Instantiate(prefab);

            IFlyingSackScreen sackScreen = (IFlyingSackScreen)g.GetComponent(typeof(IFlyingSackScreen));
            sackScreen.setOnClosedAction(onFlyingSackEnd);
            // The sack screen gets the win, the total bet and the win text position to fly coins
            // to. onFlyingSackEnd runs when it closes.
            sackScreen.setInitialCoinAmount(winAmount, getBet() * getLines());
            sackScreen.informAboutCoinTargetPosition(machineGUI.getWinTextPosition());
            sackScreen.StartMoving();

        }

        void onFlyingSackEnd(long flyingSackWinAmount, bool didCatch)
        {
            // The service records whether the sack was caught and the view gets the updated
            // result. The amount is then added and the keyed pause released.
            ISpinResult res = spinService.addFlyingSackToSpinResult(didCatch, flyingSackWinAmount);
            machineView.changeSpinResult(res);
            ttlWinAmount += flyingSackWinAmount;
            machineGUI.setWinAmount(ttlWinAmount);
            machineView.Continue(stallKeyPause);
        }

        void showBonusWin(long i_BonusWin)
        {
            // The bonus amount is added to ttlWinAmount and the view resumed only when the
            // screen's close button is pressed.
            WinBonusScreen winBonus = WinBonusScreen.Create(machineSettings.MACHINE_TAG, this.gameObject);
            winBonus.BonusWin = i_BonusWin;
            winBonus.onClosePressed += () =>
            {
                ttlWinAmount += i_BonusWin;
                machineGUI.setWinAmount(ttlWinAmount);
                machineView.Continue();
            };

        }

        /// <summary>
        /// Present special animation related to big win in case the win amount is big.
        /// Success and a big money image pop in a certain time intervals and presented.
        /// </summary>
        /// <param name="i_WinAmount">The win amount.</param>
        IEnumerator showBigWin(long i_WinAmount, BIG_WIN_TYPE bigWinType)
        {
            IBigWinScreen bigWinPresenter;
            // In scene mode the scene matching the big win tier is loaded first. For any other
            // tier the scene stays null and the yield only waits one frame.
            if (machineSettings.data.useScenesInsteadOfScreens)
            {
                AsyncOperation scene = null;
                switch (bigWinType)
                {
                    case(BIG_WIN_TYPE.BIG_WIN):
                        scene = Application.LoadLevelAdditiveAsync("BigWinScene");
                        break;
                    case(BIG_WIN_TYPE.MEGA_WIN):
                        scene = Application.LoadLevelAdditiveAsync("MegaWinScene");
                        break;
                    case (BIG_WIN_TYPE.ULTRA_WIN):
                        scene = Application.LoadLevelAdditiveAsync("UltraWinScene");
                        break;
                }
                yield return scene;
            }
            // Closing the screen resumes the view and logs a positive event to UniRate.
            bigWinPresenter = BigWinScreenFactory.Create(machineSettings, bigWinType, i_WinAmount, this.gameObject);
            bigWinPresenter.Show(() =>
            {
                machineView.Continue();
                UniRate.Instance.LogEvent(true);
            });
        }


        #endregion

        #region Settings
        /// <summary>
        /// Called when the settings button is pressed
        /// </summary>
        void openSettings() {
            // The settings screen's more-coins button opens the same free coins screen as the GUI
            // button.
            SettingsScreen setting = SettingsScreen.Create(machineSettings.MACHINE_TAG, player.getDeviceId(), this.gameObject, player) as SettingsScreen;
            setting.onMoreCoins += ()=> openFreeCoinsPromotionScreen();

            AnalyticsManager.sharedManager().reportEvent("OpenSettingsClick", null);
        }

        void openFreeCoinsPromotionScreen()
        {
            // The video reward and the Facebook connect reward go to their handlers in this class.
            MoreCoinsScreen.Create(machineSettings.MACHINE_TAG, player, onFreeCoinsVideoPromotionSeen, onFacebookConnectFBPromotionScreen);
            AnalyticsManager.sharedManager().reportEvent("FreeCoins_ScreenOpened", null);
        }

        /// <summary>
        /// Displays the Info Screen prefab
        /// </summary>
        void openPayTable()
        {
            GameObject infoPrefab = ResourceManager.sharedManager.LoadPrefab("PayTableScreen", machineSettings.MACHINE_TAG);
            GameObject payTableScreen = Instantiate(infoPrefab);

            // The pay table gets the sprite collection of the first symbol on the first reel and
            // the service's pay values. Without an IInfoScreen component, only the analytics event
            // is sent.
            IInfoScreen infoScreen = (IInfoScreen)payTableScreen.GetComponent(typeof(IInfoScreen));
            if (infoScreen != null)
            {
                infoScreen.setSymbolSprites(machineView.getReelSystem().reelsList[0].symbolList[0].sprite.Collection);
                infoScreen.setPayValues(spinService.getPayTable);
            }
            

            AnalyticsManager.sharedManager().reportEvent("InfoScreenOpened", null);
        }

        #endregion

        #region "Bet and Line controlling method"

        /// <summary>
        /// Calls the spin methods, when the Auto-Spin option is off.
        /// </summary>
        void spinPressed(SPIN_SPEED_SETTINGS speed)
        {
            // The chosen speed is kept for performSpin, which passes it to the view.
            currentSpeed = speed;
            spin();
        }

        /// <summary>
        /// To be called when the spin speed has changed
        /// </summary>
        /// <param name="newSpeed">The new requested speed</param>
        void onSpinspeedChanged(SPIN_SPEED_SETTINGS newSpeed)
        {
            currentSpeed = newSpeed;
        }

        /// <summary>
        /// Raise the bet up to the highest rate
        /// </summary>
        private void raiseBetToMaximum()
        {
            // Sets the index to the top bet of the current level without checking the current one.
            currentBet = machineSettings.GetPossibleBets(player.getLevel()).Count - 1;
        }
        /// <summary>
        /// Raises the bet of the spin.
        /// </summary>
        public void raiseBet()
        {
            // Raises by one only while below the level's top index.
            if (currentBet < (machineSettings.GetPossibleBets(player.getLevel())).Count - 1)
            {
                currentBet = currentBet + 1;
            }

        }

        /// <summary>
        /// Lowers the bet of the spin.
        /// </summary>
        public void lowerBet()
        {
            // Lowers by one but not below index 0.
            if (currentBet > 0)
            {
                currentBet = currentBet - 1;
            }
        }

        /// <summary>
        /// Gets the number of coins per line bet.
        /// </summary>
        /// <returns>The bet.</returns>
        public int getBet()
        {
            // An index outside the level's bet list gives 1. For example, with bets 10, 20 and 50,
            // index 2 gives 50 and index 5 gives 1.
            if (currentBet >= 0 && currentBet < (machineSettings.GetPossibleBets(player.getLevel())).Count)
            {
                return (machineSettings.GetPossibleBets(player.getLevel()))[currentBet];
            }
            return 1;
        }
        /// <summary>
        /// Gets the number of active lines.
        /// </summary>
        /// <returns>The lines.</returns>
        public int getLines()
        {
            // Without line control this is always the configured line count.
            if (hasVariableLines)
            {
                return numOfCurrentLines;
            }
            return machineSettings.NUMBER_OF_LINES;
        }
        #endregion

        #region Bind with GUI
        /// <summary>
        /// Indicates whether the reels spin animation is in progress.
        /// </summary>
        private bool isReelsStartedMoving()
        {
            return machineView.IsSpinAnimationInProgress();
        }

        /// <summary>
        /// Stops the spin.
        /// </summary>
        /// <param name="reel">The reel to stop. Use eREEL.ALL to stop them all together</param>
        private void StopSpin(eReel reel)
        {
            // Does nothing unless the reel animation is running. Otherwise it disables the spin
            // button, marks the stop and stops either every column or only the requested reel.
            if (!isReelsStartedMoving()) {
                //nothing to do here
                return;
            }
            
            LogManager.sharedManager.Log("[SPIN] Stop spin halted reel staring");
            machineGUI.DisableSpinButton();
            hasStopSpinOccured = true;
            if (reel == eReel.All)
            { //Stop all reels immediatly
                for (int i = 0; i < machineTableDimensions.numOfColumns; i++)
                {
                    machineView.StopReelMovement(i);
                }
            }
            else
            {
                machineView.StopReelMovement((int)reel);
            }

        }

        /// <summary>
        /// Gets if OK to spin.
        /// </summary>
        private bool IsOKToSpin()
        {
            //if there is some matters of presenting the line wins still going, still end the spin and skip to the results.
            return machineView.IsDisplayingLineResults();
        }

        /// <summary>
        /// Perform a spin.
        /// </summary>
        private void spin()
        {
            // With stop spin enabled and a stop already made during this spin, a press starts a
            // new spin only while line results are still on display. Otherwise it is ignored.
            if (hasStopSpin)
            {
                if (isSpinning && hasStopSpinOccured)
                {
                    if (!IsOKToSpin())
                    {
                        return;
                    }
                }

                // During an unstopped auto-spin, a press ends auto mode and marks the stop instead
                // of stopping the reels.
                if (isSpinning && !hasStopSpinOccured && IsInAutoSpinMode)
                {
                    hasStopSpinOccured = true;
                    StopAutoSpin();
                    if (hasStopSpin)
                    {
                        if (machineView.IsSpinAnimationInProgress())
                        {
                            machineGUI.DisableSpinButton();
                        }
                    }
                }
                //Starting the spin process after the stop spins had displayed
                else if (hasStopSpin && isSpinning && !hasStopSpinOccured && !IsInAutoSpinMode)
                {
                    AnalyticsManager.sharedManager().reportEventWithStandardParameters("StopSpinSpecified");
                    StopSpin(eReel.All);
                }
                else
                {
                    performSpin();
                }
            }
            else 
            {
                // Without stop spin, presses during a manual spin are ignored, and during
                // auto-spin they end auto mode.
                if(isSpinning && !IsInAutoSpinMode) 
                {
                    return;
                }

                if (isSpinning && IsInAutoSpinMode)
                {
                    hasStopSpinOccured = true;
                    StopAutoSpin();
                }
                else
                {
                    performSpin();
                }
                
            }

        }

        private void performSpin()
        {
            // The sticky wild overlays are refreshed and the start sound plays before the
            // affordability check, so both happen even when the bet cannot be paid.
            setStickyWildEffects();
            if (machineSettings.HAS_SPIN_START_SOUND)
            {
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("SpinStart", machineSettings.MACHINE_TAG));
            }

            int tBet = getBet() * getLines();
            if (player.canBet(tBet))
            {

                // Clears the stop flag so the new spin can be stopped. The displayed balance is
                // then lowered by the total bet before the service spins, and spinEnded later
                // shows the real balance. The win total is reset.
                hasStopSpinOccured = false;
                if (hasStopSpin && !IsInAutoSpinMode)
                {
                    if(machineSettings.MACHINE_TYPE == MachineType.DEFAULT || machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
                    { //For this machine type we do have a low spin.
                        machineGUI.spinButton.SetButtonText("SPIN");
                    }
                }

                //Update Display balance.
                machineGUI.setBalance(player.getBalance() - tBet);

                //MakeSpin 
                ISpinResult results = spinService.spin(getBet(), getLines());

                //reset the win amount
                ttlWinAmount = 0;

                if (lineWinGainAnimator != null)
                {
                    lineWinGainAnimator.Reset();
                }

                // If the previous spin's coroutine is still running, it is stopped and the win
                // label is cleared at once. The new coroutine shows the accumulated win after one
                // second.
                if (stallCoroutine != null)
                {
                    StopCoroutine(stallCoroutine);
                    machineGUI.setWinAmount(ttlWinAmount);
                }
                stallCoroutine = StartCoroutine(ResetWinAmountCoroutine());


                machineGUI.setButtonsToInSpinState(true, machineSettings.MACHINE_TYPE, machineSettings.ENABLE_STOP_SPIN);
                // Set only after the GUI has entered the spin state. Auto-spin results use the
                // auto-spin display behaviour.
                isSpinning = true;
                if (IsInAutoSpinMode) {
                    machineView.show(results, DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY, currentSpeed);
                } else {
                    machineView.show(results, currentSpeed);
                }


                SoundManager.sharedManager().playSpinSound();
                AnalyticsManager.sharedManager().reportEvent("SpinClicked", null);

                foreach (var sideExperienceDisplayer in sideExperiencesList)
                {
                    sideExperienceDisplayer.DisplaySideExperienceOnSpinStart(results);
                }

                // The sliding offer is disabled for the duration of the spin and enabled again in
                // spinEnded.
                if(slidingOffer != null)
                {
                    slidingOffer.Disable();
                }
                return;
            }
            else
            {
                // When the balance cannot cover the bet, auto-spin ends and the no-more-coins flow
                // opens.
                if (IsInAutoSpinMode)
                {
                    StopAutoSpin();
                }
                //Could not make the spin due lack of funds.
                LogManager.sharedManager.Log("[SPIN] CANNOT SPIN,, funds left a to low for that much bet");
                openNoMoreCoins();
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("NoMoreCoinsDisplayed");
            }
        }

        IEnumerator ResetWinAmountCoroutine()
        {
            // After one second the label shows whatever has been added to ttlWinAmount by then,
            // and the field is cleared so performSpin knows it has finished.
            yield return new WaitForSeconds(1f);
            machineGUI.setWinAmount(ttlWinAmount);
            stallCoroutine = null;
        }


        /// <summary>
        /// Called whenever the next spin callback is called.
        /// </summary>
        ISpinResult onNextSpinRequest() {
            // The view asks for this when a spin has a follow-up, such as a free or cascading
            // spin. Null means there is none. It uses the current bet and lines, and the free spin
            // counter is updated before a scatter follow-up spins.
            ISpinResult results = null;
            int lines = getLines();
            int bet = getBet();
            if (spinService.hasFollowUpSpin()) {
                if (spinService.isFollowUpSpinScatter()) {
                    //Update free counter
                    machineGUI.setFreeSpins(spinService.getCurrentFreeSpins());
                }
                results = spinService.spin(bet, lines);
            }
            return results;
        }
        #endregion



        /// <summary>
        /// Called on every update method call
        /// </summary>
        private void Update()
        {
            //only the displsy of the jackpot is handled here and not the actual winning of the jackpot setting which happens in spinService
            if(GameConfig.data!=null)
            {
                // The machine jackpot rises by jackpotRisePerTick each time the interval passes.
                // With an interval of 2 and a rise of 50, after 2.1 seconds it rises by 50 and 0.1
                // carries over. Peeks pop the bar out for 10 seconds.
                if (machineSettings.JACKPOT_CONFIGURATION.hasJackpot)
                {
                    timeElapsedInJackpotSeconds += Time.deltaTime;
                    if (timeElapsedInJackpotSeconds > machineSettings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds)
                    {
                        timeElapsedInJackpotSeconds -= machineSettings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds;
                        machineData.Jackpot += machineSettings.JACKPOT_CONFIGURATION.jackpotRisePerTick;
                        machineGUI.setJackpot(machineData.Jackpot);
                    }
                    if (machineSettings.JACKPOT_CONFIGURATION.shouldPeekJackpot)
                    {
                        timeElapsedPeekJackpotSeconds += Time.deltaTime;
                        if (timeElapsedPeekJackpotSeconds > machineSettings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds)
                        {
                            timeElapsedPeekJackpotSeconds -= machineSettings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds;
                            machineGUI.popOutJackpotBar(10);   //Set hard 10 sec to the pop up for any kind of jackpot
                        }                        
                    }                    

                }
            }


            // Before a stop has been made in a manual spin, the spin button is enabled only while
            // the reel animation runs. This is checked every frame.
            if (hasStopSpin && isSpinning && !IsInAutoSpinMode)
            {
                if(!hasStopSpinOccured && !machineView.IsSpinAnimationInProgress())
                {
                    machineGUI.DisableSpinButton();
                }
                else if(!hasStopSpinOccured && machineView.IsSpinAnimationInProgress())
                {
                    machineGUI.EnableSpinButton();
                }
            }

            //progressive jackpot
            if (GameConfig.data != null && machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
            {
                // Each tick adds its own rise to the player's bronze, silver and gold jackpots and
                // updates their labels.
                timeElapsedInJackpotSeconds += Time.deltaTime;
                if (timeElapsedInJackpotSeconds > GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds)
                {
                    timeElapsedInJackpotSeconds -= GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds;
                    foreach (ProgressiveJackpotParams jackpotParams in GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.progressiveJackpots)
                    {
                        switch (jackpotParams.jackpotType)
                        {
                            case eJackpotType.BRONZE:
                                player.BronzeJackpot += jackpotParams.jackpotRisePerTick;
                                machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.BronzeJackpot);
                                break;
                            case eJackpotType.SILVER:
                                player.SilverJackpot += jackpotParams.jackpotRisePerTick;
                                machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.SilverJackpot);
                                break;
                            case eJackpotType.GOLD:
                                player.GoldJackpot += jackpotParams.jackpotRisePerTick;
                                machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.GoldJackpot);
                                break;
                        }
                    }
                }
            }
        }

        void OnApplicationPause(bool isApplicationPaused) {
            // When the app resumes, the no-more-coins offers are fetched again.
            if (!isApplicationPaused) {
                if (dynamicNoMoreCoins != null) {
                    dynamicNoMoreCoins.pollServer(player);
                } else {
                    LogManager.sharedManager.LogError("dynamicNoMoreCoins is NULL");
                }
            }
        }
        #region On destroy
        /// <summary>
        /// Called when machine object is destroyed.
        /// </summary>
        void OnDisable() {
            // Removes the handlers added in Start. The AdManager and UniRate singletons are
            // checked first because they may already be destroyed when the application shuts down.
            AppEnvironment.instance.onCollectChange -= collectChange;
            AppEnvironment.instance.onSpecialGift -= onSpecialGift;
            if(!AdManager.wasDestroyed)
            {
                AdManager.instance.onShowNetworkInterstital  -= onShowInterstital;
                AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
                AdManager.instance.onShowPromotion -= onShowPromotion;
            }
            if (!UniRate.wasDestroyed) {
                UniRate.Instance.OnPromptedForRating -= ShowRateWindow;
            }
            ResourceManager.sharedManager.onLanguageChange -= onLanguageChange;
       
            machineView.onDisplayResult -= onSpinResultDisplay;
            machineView.onWin -= onWin;
            machineView.onSpinEnd -= spinEnded;
            machineView.onSpinStart -= spinStarted;
            machineView.onNextSpinRequest -= onNextSpinRequest;
            machineView.onStopSpinAvailable -= onStopSpinAvailableToPerform;
            machineView.onSpinAnimationEnd -= spinAnimationEnded;
            machineView.onPauseSpot -= onPauseSpot;

            machineGUI.onBetDownPressed -= betDownPressed;
            machineGUI.onBetUpPressed -= betUpPressed;
            machineGUI.onMaxBetPressed -= maxBetPressed;
            machineGUI.onSpinPressed -= spinPressed;
            machineGUI.onSpeedChangedDuringAutoSpin -= onSpinspeedChanged;

            machineGUI.onCollectPressed -= collectPressed;
            machineGUI.onMoreGamesPressed -= moreGamesPressed;
            machineGUI.onOpenStorePressed -= pressCoinStore;
            machineGUI.onSettingsPressed -= openSettings;
            machineGUI.onAutoSpin -= onAutoSpin;
            machineGUI.onAutoSpinStopped -= StopAutoSpin;
            machineGUI.onMoreCoinsPressed -= openFreeCoinsPromotionScreen;
        }
        #endregion
    }
}
