/*
 * Shows a download panel whose progress bar is a clipped sprite. StartDownloadSequence resets the
 * mask and bar, fades the mask in, and shows the group with zero progress. SetProgress then widens
 * the bar's clip rectangle. FinishDownloadSequence fades and enlarges the bar and mask, then hides
 * the group. The start step undoes the colour and scale left by the exit animation, so the panel
 * can be reused for another download.
 */
using UnityEngine;

namespace MelriRia
{
	public class PandaSlotsLobbyStageDownloadLayer : MonoBehaviour
	{
		public GameObject _stageDownloadGroup;
		
		public GameObject _downloadingTextObject;
		
		public tk2dClippedSprite _downloadProgressSprite;
		
		public tk2dSprite _downloadMask;

		/// <summary>
		/// Used by the mask fade-in and by the exit tweens, not only by text, so every one of those
		/// tweens lasts 0.3 seconds.
		/// </summary>
		private float _textFadeInDuration = 0.3f;
		
		
		public PandaSlotsLobbyStageDownloadLayer()
		{
		}
		
		
		void Awake()
		{
		}

		
		/// <summary>
		/// Pulses the downloading text to mid grey and back to white, one second each way; -1
		/// iterations makes the Go chain loop without end.
		/// </summary>
		void RunTextFadeAnimation()
		{			
			Color dimmedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			GoTween crossFade1 = new GoTween(_downloadingTextObject, 
				1f, 
				new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", dimmedColor)).setEaseType(GoEaseType.SineInOut), 
				(AbstractGoTween t) =>
			{
			});
			
			GoTween crossFade2 = new GoTween(_downloadingTextObject, 
				1f, 
				new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", new Vector4(1f, 1f, 1f, 1f))).setEaseType(GoEaseType.SineInOut), 
				(AbstractGoTween t) =>
			{
			});
			
			GoTweenChain chain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			chain.append(crossFade1);
			chain.append(crossFade2);
			chain.play();
		}

		
		void runExitAnimation()
		{
			Color transparent = new Color(1f, 1f, 1f, 0f);

			// A flow lets all three tweens start at time 0 and run in parallel; each lasts 0.3
			// seconds, so the group is hidden when they end.
			GoTweenFlow exitAnimation = new GoTweenFlow();
			GoTweenConfig fadeOutConfig = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", transparent)).setEaseType(GoEaseType.ExpoOut);
			GoTween progressFadeOut = new GoTween(_downloadProgressSprite, 
			                                     _textFadeInDuration, 
			                                     fadeOutConfig, 
			                                     (AbstractGoTween t) =>
			                                     {
			                                     });
			GoTween maskFadeOut = new GoTween(_downloadMask, 
			                                     _textFadeInDuration, 
			                                     fadeOutConfig, 
			                                     (AbstractGoTween t) =>
			                                     {
			                                     });
			// The bar grows to twice its size while fading; StartDownloadSequence resets its scale
			// to one.
			exitAnimation.insert(0f, _downloadProgressSprite.gameObject.transform.scaleTo(_textFadeInDuration, 2f));
			exitAnimation.insert(0f, progressFadeOut);
			exitAnimation.insert(0f, maskFadeOut);
			
			exitAnimation.setOnCompleteHandler(tween =>
			{
				SetVisibility(false);
			});
			
			exitAnimation.play();
		}

		
		private void SetVisibility(bool show)
		{
			if(_stageDownloadGroup != null)
			{		
				_stageDownloadGroup.SetActive(show);
			}
		}
		
		
		public void StartDownloadSequence()
		{
			Color colour = new Color(1f, 1f, 1f, 1f);
			// The mask starts transparent and the bar opaque at normal scale, clearing whatever a
			// previous exit animation left.
			_downloadMask.color = new Color(1f, 1f, 1f, 0f);			
			_downloadProgressSprite.color = new Color(1f, 1f, 1f, 1f);
			_downloadProgressSprite.gameObject.transform.localScale = Vector3.one;

			GoTween go = new GoTween(_downloadMask, 
				_textFadeInDuration, 
				new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", colour)).setEaseType(GoEaseType.ExpoOut), 
				(AbstractGoTween t) =>
				{
				});
			
			Go.addTween(go);			
			SetVisibility(true);
			SetProgress(0f);
		}
		
				
		public void FinishDownloadSequence()
		{
			runExitAnimation();
		}

		
		/// <summary>
		/// Clamps to 0..1 and uses the result directly as the clip width, so 0.4 gives width 0.4,
		/// 1.5 gives 1 and -0.2 gives 0; the height is forced to 1 on every call.
		/// </summary>
		public void SetProgress(float progress)
		{
			float val = Mathf.Clamp(progress, 0f, 1f);
			Rect clipRect = _downloadProgressSprite.ClipRect;

			clipRect.width = val;
			clipRect.height = 1f;
			_downloadProgressSprite.ClipRect = clipRect;
		}
	}
}
