/*
 * Covers a stage change with an animation. LoadStage plays the closing animation and asks
 * AppEnvironment to replace the stage. When that finishes, EndLoading waits two frames, plays the
 * same animation backwards to open, then destroys this loader. _isLoading stops EndLoading from
 * starting a second opening while one is running or while the close is still playing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class PandaSlotsStageLoader : MonoBehaviour, IStageLoader 
	{
        public AudioClip openSound;
        public AudioClip closeSound;

        private bool _isLoading = false;
        public AfterEffectAnimation stageLoaderAnimation;

        public void LoadStage(string stageName, StageOpenTriggerType openTriggerType)
        {
            _isLoading = true;
            AnimateClose(() =>
            {
                // Cleared before the replacement starts, so the EndLoading call from the
                // completion callback passes its guard.
                _isLoading = false;
                AppEnvironment.instance.ReplaceStageAsync(stageName, openTriggerType, () => {
                    EndLoading();
                });                
            });
        }

        public void EndLoading()
        {
            if (!_isLoading)
            {
                _isLoading = true;
                StartCoroutine(EndLoadingRoutine());
            }
        }

        IEnumerator EndLoadingRoutine()
        {
            // Waits for two end-of-frame points, so the opening animation starts two frames after
            // the replacement callback.
            int nrOfFrames = 2;
            for (int i = 0; i < nrOfFrames; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            AnimateOpen(() =>
            {
                _isLoading = false;                
                Destroy(gameObject);
            });
        }

        private void AnimateOpen(Action onComplete)
        {
            SoundManager.sharedManager().playEffectAndDestroy(openSound);

            stageLoaderAnimation.PlayBackwards = true;
            stageLoaderAnimation.GoToAndPlay(stageLoaderAnimation.lastFrame);

            // Assigned rather than added, so each play replaces the previous completion handler.
            stageLoaderAnimation.OnAnimationComplete = () =>
            {
                onComplete();
            };
        }

        private void AnimateClose(Action onCloseAnimationComplete)
        {
            SoundManager.sharedManager().playEffectAndDestroy(closeSound);

            stageLoaderAnimation.GoToAndPlay(0);
            stageLoaderAnimation.OnAnimationComplete = () =>
            {
                onCloseAnimationComplete();
            };
        }
	}
}
