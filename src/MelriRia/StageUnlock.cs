/*
 * Connects a stage-unlock screen to a StageOpener that downloads and opens stages. Construct must
 * be called first: it creates the opener with this component's callbacks, subscribes to machine
 * presses, and sets up the screen. Download start, progress and completion are passed straight to
 * the screen. When the opener asks to open a stage, an external onWillChangeStage handler decides
 * if one is set; otherwise changeStage runs, and MachineSelected blocks later open requests. The
 * static helpers decide lock state from player preferences, the featured machine and lobby data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class StageUnlock : MonoBehaviour
    {
        public bool shouldEnterStageAfterDownload = true;
        public Action<string> onWillChangeStage;

        AbstarctStageUnlockScreen stageunlockScreen;
        StageOpener stageOpener_;

        bool MachineSelected = false;

        public void Construct(string stageName, Player player, Action onClose)
        {
            stageOpener_ = new StageOpener(onDownloadCompleted, onStageDownloadStarted, onDownloadProgressChange, onOpenStage, shouldOpenStageAfterDownload);
            stageunlockScreen = GetComponent(typeof(AbstarctStageUnlockScreen)) as AbstarctStageUnlockScreen;
            stageunlockScreen.OnMachinePress += onMachinePress;
            stageunlockScreen.Construct(stageName, player, onClose);
        }

        void onMachinePress(string machine, Player player)
        {
            stageOpener_.startOpenStageRequest(machine, player);
        }

        bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
        {
            // Local downloads always open the stage, and remote downloads open only when
            // shouldEnterStageAfterDownload is set.
            return (downloadInfo.localDownload ? true : shouldEnterStageAfterDownload);
        }
       
        public void changeStage(string stageName)
        {
            // If the screen refuses the change, nothing is closed and MachineSelected stays unset.
            if (!stageunlockScreen.CanChangeStage)
                return;
			
            stageunlockScreen.CloseScreen();
            AdManager.instance.startTransition();
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();

            stageOpener_.openStage(stageName);
            // Set after opening, so any later onOpenStage callback on this instance is ignored.
            MachineSelected = true;
        }

        void onOpenStage(string stageName)
        {
            if (!MachineSelected)
            {
                if (onWillChangeStage != null)
                {
                    // The handler is expected to call changeStage itself when it is ready.
                    onWillChangeStage(stageName);
                }
                else
                {
                    changeStage(stageName);
                }
            }
        }
      
        void onStageDownloadStarted(string stageName)
        {
            stageunlockScreen.onStageDownloadStarted(stageName);
        }

        void onDownloadProgressChange(string stageName, float progress)
        {
            stageunlockScreen.setStageDownloadProgress(stageName, progress);
        }

        void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
        {
            stageunlockScreen.onStageDownloadCompleted(stageName, downloadSucceeded, downloadInfo);
        }

        /// <summary>
        /// Lists stages the player now qualifies for but has not unlocked yet, meaning balance and
        /// level are both at least the requirement and isStageLocked is true. Nothing is saved
        /// here; setStageUnlockedToPlayerPreferences marks a stage so it is not reported again.
        /// </summary>
        public static List<string> getNewMachinesUnlockedForPlayer(Player player)
        {
            List<string> machinesUnlocked = new List<string>();
            List<StageRequirements> stageRequirements = GameConfig.data.STAGES_REQUIREMENTS;

            foreach (var requirements in stageRequirements)
            {
                if (player.getBalance() >= requirements.requiredBalance &&
                    player.getLevel() >= requirements.requiredLevel &&
                  isStageLocked(requirements, player))
                {
                    machinesUnlocked.Add(requirements.stageName);
                }
            }

            return machinesUnlocked;
        }

        public static void setStageUnlockedToPlayerPreferences(string stageName)
        {
            // The key is the shared prefix followed by the stage name, which must match what
            // isStageLocked reads.
            PlayerPreferencesWriter.SetString(Lobby.STAGE_UNLOCKED_STRING + stageName, "true");
        }

        /// <summary>
        /// A stage counts as unlocked if it is the featured machine, if its preference key holds
        /// exactly "true", or if lobby data marks it open. It is locked only when all three checks
        /// fail.
        /// </summary>
        public static bool isStageLocked(StageRequirements requirements, Player player)
        {
            string unlockedStr = "true";
            string unlockedStageStringKey = Lobby.STAGE_UNLOCKED_STRING;
            if (PlayerPreferencesWriter.HasKey(Lobby.FEATURED_MACHINE_STRING))
            {
                string featuredMachine = PlayerPreferencesWriter.GetString(Lobby.FEATURED_MACHINE_STRING);
                if (featuredMachine.Equals(requirements.stageName))
                {
                    return false;
                }
            }

            if (PlayerPreferencesWriter.HasKey(unlockedStageStringKey + requirements.stageName))
            {
                string unlockedString = PlayerPreferencesWriter.GetString(unlockedStageStringKey + requirements.stageName);
                if (unlockedString.Equals(unlockedStr))
                {
                    return false;
                }
            }

            if (LobbyPersistentData.instance.IsStageOpen(requirements.stageName))
            {
                return false;
            }

            return true;
        }

        // Reset screen on going back from game screen
        public void Reset()
        {
            stageunlockScreen.Reset();
        }
       
        void OnDestroy()
        {
            // Requires Construct to have run, because the opener is created there.
            stageOpener_.Unsubscribe();
        }
    }
}
