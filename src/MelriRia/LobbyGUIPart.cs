/*
 * Keeps the lobby's machine buttons in step with three things: which stages are locked, which are
 * downloading, and whether the UI as a whole is enabled. Lock changes, download starts and
 * download completions each update a set and then call updateMachineButtons, which recomputes
 * every button from scratch. SetUIStatus also toggles the store and settings buttons directly.
 * Stage requirements and download progress are accepted and ignored, and the launch animation
 * completes at once.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public partial class LobbyGUI
    {
        /// <summary>
        /// Stage names matched against each button's machineName; sets make repeated lock or
        /// download calls harmless.
        /// </summary>
        private HashSet<string> lockedStages = new HashSet<string>();
        private HashSet<string> downloadingStages = new HashSet<string>();
        private bool uiEnabled = true;

        public override void setStagesRequirements(List<StageRequirements> listOfRequirements) { }

        public override void setStageLockState(string stageName, bool isLocked)
        {
            if (isLocked) lockedStages.Add(stageName); else lockedStages.Remove(stageName);
            updateMachineButtons();
        }

        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {
            // Passing false does nothing here; a stage leaves the downloading set only through
            // onStageDownloadCompleted.
            if (isDownloading) onStageDownloadStarted(stageName);
        }

        public override void onStageDownloadStarted(string stageName)
        {
            downloadingStages.Add(stageName);
            updateMachineButtons();
        }

        public override void setStageDownloadProgress(string stageName, float progress) { }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
        {
            // Removed whether or not the download succeeded, so the button can be enabled again
            // either way.
            downloadingStages.Remove(stageName);
            updateMachineButtons();
        }

        /// <summary>
        /// No animation is played; the callback runs synchronously, so onComplete must not be null.
        /// </summary>
        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete) { onComplete(); }

        public override void SetUIStatus(bool enabled)
        {
            uiEnabled = enabled;
            openStoreButton.enabled = enabled;
            settingsButton.enabled = enabled;
            updateMachineButtons();
        }

        private void updateMachineButtons()
        {
            foreach (LobbyMachineButton machineButton in machineButtons)
            {
                // A button is enabled only when all three hold; e.g. an unlocked stage that is
                // still downloading stays disabled until onStageDownloadCompleted removes it.
                machineButton.button.enabled = uiEnabled && !lockedStages.Contains(machineButton.machineName) && !downloadingStages.Contains(machineButton.machineName);
            }
        }
    }
}
