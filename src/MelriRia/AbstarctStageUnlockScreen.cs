/*
 * Base of stage-unlock screens. Subclasses build the screen for a stage and player, close and
 * reset it, and show a stage's download as it starts, progresses and finishes with a success flag
 * and a result string.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public abstract class AbstarctStageUnlockScreen : MonoBehaviour
    {
        public Action<string, Player> OnMachinePress;

        protected Screen screen;
        protected Action onCloseCallback;

        /// <summary>
        /// Subclasses may override this to block stage changes; the base allows them.
        /// </summary>
        public virtual bool CanChangeStage
        {
            get { return true; }
        }

        public abstract void Construct(string stageName, Player player, Action onCloseCallback);
        public abstract void CloseScreen();
        public abstract void onStageDownloadStarted(string stageName);
        public abstract void setStageDownloadProgress(string stageName, float progress);
        public abstract void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString);
        public abstract void Reset();
    }
}
