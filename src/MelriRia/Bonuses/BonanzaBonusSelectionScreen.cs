/*
 * Runs the bonus selection screen: StartBonus stores the pre-bonus score and end callback and
 * subscribes the regular box's click, while Awake and Start cache the Screen, enable the box and
 * cross in music. openBonus downloads the named asset bundle and drives the loading screen from
 * its progress callbacks. On success a coroutine instantiates the bonus prefab, passes it the
 * score with Close as its end callback, and closes this screen. On failure a retry dialog calls
 * openBonus again with the same name. Close later unloads the bundle named in loadedBonus and
 * forwards the win.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public partial class BonanzaBonusSelectionScreen : AbstractBonus
    {
        /// <summary>
        /// Its boxButton is subscribed in StartBonus and toggled by setEnabled, so this reference
        /// must be assigned before either runs.
        /// </summary>
        public BonusSelectionBox regularBonusBox;

        /// <summary>
        /// The regular music of the bonus selection.
        /// </summary>
        public AudioClip BackgroundMusic;
        public AudioClip bonusIconSwitchSound;
        public AudioClip openChestSound;
        public AudioClip bonusSelectedSound;

        /// <summary>
        /// Screen component on the same GameObject; it is closed shortly after the chosen bonus has
        /// been started.
        /// </summary>
        private Screen screen;

        /// <summary>
        /// The on bonus end callback.
        /// </summary>
        private Action<int> OnBonusEnded;

        /// <summary>
        /// The score amount before the bonus.
        /// </summary>
        private int preBonusScore;

        /// <summary>
        /// Bundle name from the last openBonus call; Close unloads it under the same tag the
        /// download used.
        /// </summary>
        private string loadedBonus;

        private void Awake()
        {
            // Awake runs before Start, so screen is cached before any coroutine can reach
            // screen.Close.
            screen = GetComponent<Screen>();
        }

        private void Start()
        {
            positionBonuses();
            setEnabled(true);

            SoundManager.sharedManager().crossInBackgroundMusic(BackgroundMusic);
        }

        private void positionBonuses()
        {
        }

        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            // The callback and score are stored before the click is wired, so both are in place
            // once the click handler and Close can run.
            OnBonusEnded = onBonusEnd;
            preBonusScore = scoreAmount;

            regularBonusBox.boxButton.OnClick += onRegularBonusClicked;
        }

        private void Close(int win)
        {
            // Close relies on openBonus having set loadedBonus; the win value itself is passed
            // through unchanged.
            AssetBundleManager.instance.UnloadAssetBundle(loadedBonus, Tools.LocalizedTextKeysStrings.PINBALL_BONUS_SCREEN);

            // The null check lets Close finish when no end callback was supplied.
            if (OnBonusEnded != null)
            {
                OnBonusEnded(win);
            }
        }

        private void openBonus(string bonusName)
        {
            loadedBonus = bonusName;

            // Captured by the progress delegate, so it counts every progress report of this one
            // download.
            var numberOfUpdates = 0;
            AssetBundleManager.instance.DownloadAssetBundle(bonusName, Tools.LocalizedTextKeysStrings.PINBALL_BONUS_SCREEN,
                delegate (float progress) {
                    numberOfUpdates = numberOfUpdates + 1;
                    // The first two reports show nothing, the third starts the loading screen, and
                    // later ones show a truncated percentage, e.g. progress 0.427 gives 42.
                    if (numberOfUpdates == 3)
                    {
                        LoadingManager.instance.startLoading(60f, Tools.LocalizedTextKeysStrings.PINBALL_BONUS_SCREEN);
                    }
                    else
                    {
                        if (numberOfUpdates > 3)
                        {
                            LoadingManager.instance.SetLoadingScreneText((int)(progress * 100) + Tools.LocalizedTextKeysStrings.PERCENTAGE);
                        }
                    }
                },
                delegate () {
                    // Both outcomes stop the loading screen before moving on.
                    LoadingManager.instance.stopLoading();
                    // Success runs as a coroutine because it must wait before closing this screen.
                    StartCoroutine(onOpenBonusSuccess(bonusName));
                },
                delegate () {
                    LoadingManager.instance.stopLoading();
                    onOpenBonusFailed(bonusName);
                }
            );
        }

        private IEnumerator onOpenBonusSuccess(string bonusName)
        {
            var bonusPrefab = ResourceManager.sharedManager.LoadPrefab(bonusName, bonusName);

            var bonusGameObject = Instantiate(bonusPrefab);
            // The prefab must carry an AbstractBonus; it inherits this screen's instruction flag,
            // resource tag and the lowest denominator.
            var bonusScript = bonusGameObject.GetComponent<AbstractBonus>();
            bonusScript.ShouldShowInstructions = ShouldShowInstructions;
            bonusScript.SetResourceRequestTag(resourceRequestTag);
            bonusScript.SetBonusDenominator(LOWEST_BONUS_DENOMINATOR);
            // Close is the bonus's end callback, so its reported win goes through this script to
            // OnBonusEnded after the bundle is unloaded.
            bonusScript.StartBonus(preBonusScore, Close);
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            // A 0.1 second pause separates starting the bonus from closing this screen.
            yield return new UnityEngine.WaitForSeconds(.1f);
            screen.Close();
        }

        private void onOpenBonusFailed(string bonusName)
        {
            var dialog = DialogManager.sharedManager().displayAlert(Tools.LocalizedTextKeysStrings.BUG_REPORT_FAILED_DIALOG_TITLE,
                                                                    Tools.LocalizedTextKeysStrings.BUG_REPORT_GENERAL_SERVER_ERROR + Tools.LocalizedTextKeysStrings.BONUS_FILE_INTERNET_ERROR,
                                                                    Tools.LocalizedTextKeysStrings.TRY_AGAIN, resourceRequestTag);
            // Retrying restarts the whole download, including a fresh progress counter.
            dialog.onButton1Press = delegate () {
                openBonus(bonusName);
            };
        }

        private void setEnabled(bool isEnabled)
        {
            regularBonusBox.boxButton.enabled = isEnabled;
        }
    }
}
