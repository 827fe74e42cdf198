/*
 * Runs a door-style stage transition: closes two door objects, swaps the stage while they are
 * shut, then reopens them and destroys the loader. LoadStage starts the close tween, and its
 * completion asks AppEnvironment to replace the stage, which calls EndLoading when done. The
 * _loadingInProgress flag guards EndLoading, so it only acts once the close animation has
 * finished. Start must run before any open animation, because reopening tweens the doors back to
 * the positions Start records.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class TurboSlotsStageLoader : MonoBehaviour, IStageLoader
	{
		public AudioClip openSound;

		public AudioClip closeSound;

		public GameObject RightDoor;

		private Vector3 initialRightDoorPosition;

		public GameObject LeftDoor;

		private Vector3 initialLeftDoorPosition;

		/// <summary>
		/// True while the doors are closing and again while they reopen; false only between those
		/// phases.
		/// </summary>
		private bool _loadingInProgress;

		public void LoadStage(string stageName, StageOpenTriggerType openTriggerType)
		{
			_loadingInProgress = true;
			AnimateClose(delegate
			{
				// Cleared before ReplaceStageAsync so that its completion callback's EndLoading
				// call passes the guard.
				_loadingInProgress = false;
				AppEnvironment.instance.ReplaceStageAsync(stageName, openTriggerType, delegate
				{
					EndLoading();
				});
			});
		}

		public void EndLoading()
		{
			// A call that comes while a door animation is running is ignored rather than queued.
			if (!_loadingInProgress)
			{
				_loadingInProgress = true;
				StartCoroutine(EndLoadingRoutine());
			}
		}

		private IEnumerator EndLoadingRoutine()
		{
			// Waits two end-of-frame points: the loop yields at frame 0 and frame 1, then exits
			// when frame reaches 2, before the doors open.
			int framesToWait = 2;
			int frame = 0;
			while (frame < framesToWait)
			{
				yield return new WaitForEndOfFrame();
				frame++;
			}
			AnimateOpen(delegate
			{
				_loadingInProgress = false;
				// The loader removes itself once the doors are back open, so it handles only one
				// transition.
				UnityEngine.Object.Destroy(base.gameObject);
			});
		}

		private void Start()
		{
			initialRightDoorPosition = RightDoor.transform.localPosition;
			initialLeftDoorPosition = LeftDoor.transform.localPosition;
		}

		private void AnimateOpen(System.Action onComplete)
		{
			SoundManager.sharedManager().playEffectAndDestroy(openSound);
			GoTweenFlow goTweenFlow = new GoTweenFlow();
			GoTween tween = RightDoor.transform.localPositionTo(0.5f, initialRightDoorPosition);
			tween.easeType = GoEaseType.SineIn;
			goTweenFlow.insert(0f, tween);
			GoTween tween2 = LeftDoor.transform.localPositionTo(0.5f, initialLeftDoorPosition);
			tween2.easeType = GoEaseType.SineIn;
			goTweenFlow.insert(0f, tween2);
			goTweenFlow.setOnCompleteHandler(delegate
			{
				onComplete();
			});
			goTweenFlow.play();
			goTweenFlow.autoRemoveOnComplete = true;
		}

		private void AnimateClose(System.Action onCloseAnimationComplete)
		{
			SoundManager.sharedManager().playEffectAndDestroy(closeSound);
			GoTweenFlow goTweenFlow = new GoTweenFlow();
			// The doors close to fixed local positions, (0,0,0) for the right and (0,0,-1) for the
			// left, rather than to offsets from where they started.
			GoTween tween = RightDoor.transform.localPositionTo(0.5f, new Vector3(0f, 0f, 0f));
			tween.easeType = GoEaseType.SineIn;
			goTweenFlow.insert(0f, tween);
			GoTween tween2 = LeftDoor.transform.localPositionTo(0.5f, new Vector3(0f, 0f, -1f));
			tween2.easeType = GoEaseType.SineIn;
			goTweenFlow.insert(0f, tween2);
			goTweenFlow.setOnCompleteHandler(delegate
			{
				onCloseAnimationComplete();
			});
			goTweenFlow.play();
			goTweenFlow.autoRemoveOnComplete = true;
		}
	}
}
