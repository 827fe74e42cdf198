/*
 * Shows a loading overlay while the current stage is replaced. LoadStage fades in a dark layer and
 * slides a bottom bar into view, and only when that animation ends asks AppEnvironment to replace
 * the stage asynchronously. The replace callback calls EndLoading, which waits two frames, plays
 * the reverse animation and destroys the loader's own GameObject. The _loading flag is set during
 * both animations, and EndLoading ignores any call made while it is set. Awake caches the
 * components that Start and the animations use.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MelriRia
{
	public class SlotBonanzaStageLoader : MonoBehaviour, IStageLoader
	{
		private bool _loading = false;
		private static string[] funnyStrings = new string[]
		{
			"Putting your shorts on two legs at a time...",
			"Adding shiny animations...",
			"Fixing bugs...",
			"Misspelling random words...",
			"Looking cool...",
			"Starting a new stage...",
			"Locating the windows button..."
		};

		// BOTTOM SIDE
		public GameObject m_FlavorTextObject;

		public GameObject m_BottomBarObject;
		public GameObject m_DarkLayerObject;
		private SpriteRenderer m_DarkLayerSpriteRenderer;

		private ITextComponent m_FlavorTextComponent;


		public void LoadStage(string stageName, StageOpenTriggerType openTriggerType)
		{
			// Set before the in-animation so that an EndLoading call arriving before the stage
			// replace starts does nothing.
			_loading = true;
			AnimateIn(() =>
			          {
				// Cleared before the replace starts, so the EndLoading call from the replace
				// callback is accepted.
				_loading = false;
				AppEnvironment.instance.ReplaceStageAsync (stageName, openTriggerType, () =>
				                                           {
					EndLoading();
				});
			});
		}

		public void EndLoading()
		{
			if(!_loading)
			{
				_loading = true;
				StartCoroutine (EndLoadingRoutine ());
			}

		}

		IEnumerator EndLoadingRoutine()
		{
			// Two end-of-frame yields, so the out-animation starts only after two more rendered
			// frames following the stage replace.
			for(int frameCount = 0; frameCount < 2; ++frameCount)
			{
				yield return new WaitForEndOfFrame();
			}

			AnimateOut ( () =>
            {
				_loading = false;
				Destroy(this.gameObject);
			});
		}

		void AnimateIn(Action onCloseAnimationComplete)
		{
			GoTweenFlow bottomBarAnim =new GoTweenFlow();
			
			var m_DarkLayerAnim = m_DarkLayerSpriteRenderer.Fade(0.7f, 0.5f) ;
			m_DarkLayerAnim.easeType = GoEaseType.CubicOut ;
			bottomBarAnim.insert (0f, m_DarkLayerAnim);

			
			// Slides the bar over 0.5 seconds to y = -318. AnimateOut moves it back to y = -445.
			var m_BottomBarAnim = m_BottomBarObject.transform.localPositionTo(0.5f, new Vector3(0, -318, -1));
			m_BottomBarAnim.easeType = GoEaseType.CubicOut ;
			bottomBarAnim.insert(0.0f, m_BottomBarAnim);

			// Runs the caller's action once both tweens in the flow have finished. Both tweens are
			// inserted at time 0, so they run together.
			bottomBarAnim.setOnCompleteHandler( (t) => { onCloseAnimationComplete.Invoke(); } );
			bottomBarAnim.play ();
			bottomBarAnim.autoRemoveOnComplete = true;
		}


		void AnimateOut(Action onCloseAnimationComplete)
		{
			//bottom bar
			GoTweenFlow bottomBarAnim =new GoTweenFlow();
			var m_BottomBarAnim = m_BottomBarObject.transform.localPositionTo(0.5f, new Vector3(0, -445, -1));
			m_BottomBarAnim.easeType = GoEaseType.CubicIn ;
			bottomBarAnim.insert(0.0f, m_BottomBarAnim);

			//dimmin area
			var m_DarkLayerAnim =  m_DarkLayerSpriteRenderer.Fade(0.7f, 0.0f);
			m_DarkLayerAnim.easeType = GoEaseType.CubicIn ;
			bottomBarAnim.insert(0.0f, m_DarkLayerAnim);

			bottomBarAnim.setOnCompleteHandler( (t) => { onCloseAnimationComplete.Invoke(); } );

			bottomBarAnim.play ();
			bottomBarAnim.autoRemoveOnComplete = true;
		}

		void Awake()
		{
			m_FlavorTextComponent = m_FlavorTextObject. GetComponent<ITextComponent>();
			m_DarkLayerSpriteRenderer = m_DarkLayerObject.GetComponent<SpriteRenderer>();


		}

		void Start()
		{
			// The int overload of Random.Range excludes the upper bound, so the index is 0 through
			// 6 for the seven strings.
			m_FlavorTextComponent.text = funnyStrings[UnityEngine.Random.Range(0, funnyStrings.Length)];
		}

	}
}
