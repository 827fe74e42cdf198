/*
 * Supplies a MonoBehaviour base for lobby screens that implement ILobbyGUI, so a concrete lobby
 * overrides only the members it uses. Most members throw NotImplementedException, so calling one
 * of them on a subclass that does not override it fails at runtime. A few members are no-ops, and
 * a few have working defaults: stage configuration lookup through GameConfig.data and a builder
 * for the locked-stage message. The public Action fields carry presses outward: a lobby raises
 * them when controls are pressed, and whoever assigned them handles the press.
 */
using System;
using System.Collections.Generic;
using MelriRia.GUI;
using UnityEngine;

namespace MelriRia
{
    public abstract class AbstractLobbyGUI : MonoBehaviour, ILobbyGUI
    {
        /// <summary>
        /// These are raised by subclasses when the matching control is pressed. Each one is null
        /// until something assigns it.
        /// </summary>
        public Action<string> OnMachinePress;
        public Action OnOpenStore;
        public Action OnCollectPress;
        public Action OnSettingsPress;
        public Action OnMoreGamesPress;
        public Action OnFacebookPress;
        public Action<string> OnChapterReplace;

        public virtual void setLevelProgress(int level, long progress) { throw new NotImplementedException(); }
        public virtual void setLevel(int level) { throw new NotImplementedException(); }

        public virtual void setCollectState(bool canCollect, string collectTimeString) { throw new NotImplementedException(); }

        public virtual void setBalance(long balance) { throw new NotImplementedException(); }

        public virtual void setBalanceImmediate(long balance) { throw new NotImplementedException(); }

        public virtual void setBalance(long balance, float duration) { throw new NotImplementedException(); }

        public virtual void shootCoinsAnimation() { throw new NotImplementedException(); }

        public virtual void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition) { throw new NotImplementedException(); }

        /// <summary>
        /// This default does nothing, so a lobby that ignores trigger types does not need to
        /// override it.
        /// </summary>
        public virtual void setStageOpenTriggerType(StageOpenTriggerType openTriggerType) { }
        public virtual void setStageLockState(string stageName, bool isLocked) { throw new NotImplementedException(); }

        /// <summary>
        /// Delegates to the global config, where a stage name that is not among the asset bundles
        /// throws KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public virtual AssetBundleConfiguration getStageConfiguration(string stageName) { return GameConfig.data.getStageConfiguration(stageName); }
        public virtual void setStagesRequirements(List<StageRequirements> listOfRequirements) { throw new NotImplementedException(); }

        public virtual void setStageDownloadProgress(string stageName, float progress) { throw new NotImplementedException(); }
        public virtual void onStageDownloadStarted(string stageName) { throw new NotImplementedException(); }
        public virtual void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString) { throw new NotImplementedException(); }

        public virtual void runStageLaunchAnimationSequence(string stageName, Action onComplete) { throw new NotImplementedException(); }
        public virtual void runStageLockedAnimationSequence(string stageName, Action onComplete) { throw new NotImplementedException(); }

        public virtual void SetUIStatus(bool enabled) { throw new NotImplementedException(); }

        public virtual void setStageDownloadStatus(string stageName, bool isDownloading) { throw new NotImplementedException(); }

        /// <summary>
        /// Only logs a warning instead of throwing, so calling it on a lobby without a Facebook
        /// incentive is tolerated.
        /// </summary>
        public virtual void SetActiveFacebookConnectIncenative(bool isActive)
        {
            LogManager.sharedManager.LogWarnning("call no handled");
        }

        public virtual void setStagesButtonEnabledStatus(bool isEnabled) { }

        /// <summary>
        /// The base enter and exit sequences do nothing and never call onCompletion. Code that
        /// waits on that callback continues only when a subclass invokes it.
        /// </summary>
        public virtual void runStageEnterAnimationSequence(Action onCompletion) { }

        public virtual void runStageExitAnimationSequence(Action onCompletion) { }

        /// <summary>
        /// By default every stage opens as soon as its download finishes; an override can return
        /// false to hold it.
        /// </summary>
        public virtual bool ShouldEnterStageAfterDownload(string stage) { return true; }
        /// <summary>
        /// This base version does nothing and does not call onComplete.
        /// </summary>
        public virtual void setFeaturedMachineByName(string machineName, Action onComplete) { }

        public virtual void SetGoldJackpotText(long goldJackpot) { }

        /// <summary>
        /// Builds the message for a locked stage from four parts: the localized level text when
        /// requiredLevel is positive, "N COINS" when requiredBalance is positive, " or " between
        /// them only when both apply, and finally a space and the localized download sentence. For
        /// example, level 5 and balance 2000 give the level text, " or ", "2000 COINS", a space and
        /// the sentence. With neither requirement the result is only a space followed by the
        /// sentence.
        /// </summary>
        protected virtual string getLockedString(int requiredLevel, long requiredBalance)
        {
            string levelString = string.Empty;
            string balanceString = string.Empty;
            string ororString = string.Empty;
            string DownloadString = LocalizationManager.sharedManager.GetTextValue("COMMON_DOWNLOAD_SIENTENCE");
            if (requiredLevel > 0)
            {
                levelString = string.Format(LocalizationManager.sharedManager.GetTextValue("COMMON_BASE_LEVEL"), requiredLevel);
            }

            if (requiredBalance > 0)
            {
                balanceString = String.Format("{0} COINS", requiredBalance);
            }

            // if both are defined
            if (requiredLevel > 0 && requiredBalance > 0)
            {
                ororString = " or ";
            }

            return String.Format("{0}{1}{2} {3}", levelString, ororString, balanceString, DownloadString);
        }

        /// <summary>
        /// By default the daily bonus request is ignored.
        /// </summary>
        public virtual void OnShowDailyBonus(string resourceRequestTag, Player player) { }
    }
}
