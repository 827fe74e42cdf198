using UnityEngine;
using System.Collections;

namespace MelriRia
{
	/// <summary>
	/// This class is used to show the download progress of a chapter (stage) while it is being downloaded.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class LobbyChapterDownloadProgressBar : MonoBehaviour
	{
		/// <summary>
		/// Scaled as a whole by the looping pulse started in FadeIn, so both bars grow and shrink
		/// together.
		/// </summary>
		public GameObject _barsGroup;		// The visual child that contains the animated progress bar bars (full and dimmed).
		public tk2dSprite _dimmedProgressBar;
		public tk2dClippedSprite _progressBar;
		public TMPro.TextMeshPro _downloadingText;

		public System.Action OnClose;

		Screen _screen;
		GoTweenFlow _fadeInTween;
		GoTweenFlow _progressBarTween;
		GoTweenFlow _downloadTextTween;

		// Use this for initialization
		void Start()
		{
			// Cached once. The close callback in FinishDownloadSequence reaches the screen only
			// through this reference.
			_screen = GetComponent<Screen>();
		}
	
		// Update is called once per frame
		void Update()
		{

		}

		/// <summary>
		/// Set progress value between 0 and 1.
		/// </summary>
		public void SetProgress(float progress)
		{
			// Rect is a struct, so the clip rect is copied, changed and assigned back; changing a
			// field on the property directly would not reach the sprite.
			Rect currentClipRect = _progressBar.ClipRect;
			// Out-of-range input is clamped: 1.3 shows a full bar, -0.2 an empty one.
			currentClipRect.height = Mathf.Clamp(progress, 0f, 1f);
			_progressBar.ClipRect = currentClipRect;
		}

		void OnDestroy()
		{
			// Each flow is null until FadeIn has run (the two looping flows only after the
			// scale-in completes), hence the checks.
			if (_progressBarTween != null)
			{
				_progressBarTween.destroy();
			}

			if (_downloadTextTween != null)
			{
				_downloadTextTween.destroy();
			}

			if (_fadeInTween != null)
			{
				_fadeInTween.destroy();
			}

			// The fade-out tweens are never stored in fields, so they are cleared by target
			// instead.
			Go.killAllTweensWithTarget(_dimmedProgressBar.gameObject);
			Go.killAllTweensWithTarget(_downloadingText.gameObject);
		}

		public void StartDownloadSequence()
		{
			FadeIn();
		}

		public void FinishDownloadSequence()
		{
			// The screen closes only after the one-second shrink, and OnClose fires after Close.
			FadeOut(delegate()
			{
				_screen.Close();

				if (OnClose != null)
				{
					OnClose();
				}
			});
		}

		/// <summary>
		/// The animation sequence that plays while the download is in progress.
		/// The download progress bar scales in, and then the text stating
		/// that the download is in progress scales in.
		/// After the sequence completes, the download progress bar and the downloading text pulsate.
		/// This continues on until the download is complete.
		/// </summary>
		void FadeIn()
		{
			// Start from an empty bar so progress from an earlier download is never shown.
			SetProgress(0f);

			var progressBarTween = GetScaleTween(_dimmedProgressBar.gameObject, Vector3.zero, Vector3.one, 1f, GoEaseType.BounceOut);
			var downloadTextTween = GetScaleTween(_downloadingText.gameObject, Vector3.zero, Vector3.one, 1f, GoEaseType.BounceOut);
			_fadeInTween = new GoTweenFlow();
			// Both scale-ins last 1 second and the text starts 0.5 s after the bar, so the flow
			// ends at 1.5 s.
			_fadeInTween.insert(0f, progressBarTween);
			_fadeInTween.insert(0.5f, downloadTextTween);
			_fadeInTween.play();
	
			// The pulses are built only once the scale-in has finished, so the text pulse starts
			// from scale one rather than fighting the bounce.
			_fadeInTween.setOnCompleteHandler(delegate(AbstractGoTween t)
			{
				// Iterations of -1 loop until destroyed in FadeOutCoroutine or OnDestroy.
				_progressBarTween = new GoTweenFlow(new GoTweenCollectionConfig().setIterations(-1));
				_progressBarTween.insert(0f, _barsGroup.transform.scaleTo(1.5f, new Vector3(1.05f, 1.05f, 1f)));
				_progressBarTween.insert(1f, _barsGroup.transform.scaleTo(1.5f, new Vector3(1f, 1f, 1f)));
				_progressBarTween.play();

				_downloadTextTween = new GoTweenFlow(new GoTweenCollectionConfig().setIterations(-1));
				// Text cycle: grow to 1.05 over 1 s, then back to 1 over the next second.
				_downloadTextTween.insert(0f, _downloadingText.transform.scaleTo(1f, new Vector3(1.05f, 1.05f, 1f)));
				_downloadTextTween.insert(1f, _downloadingText.transform.scaleTo(1f, new Vector3(1f, 1f, 1f)));
				_downloadTextTween.play();
			});

		}

		GoTween GetScaleTween(GameObject obj, Vector3 scaleFrom, Vector3 scaleTo, float duration, GoEaseType easeType)
		{
			// The start scale is applied immediately, before the tween runs, so the object jumps
			// there at once.
			obj.transform.localScale = scaleFrom;
			var scaleProperty = new ScaleTweenProperty(scaleTo);
			var scaleTween = new GoTweenConfig().addTweenProperty(scaleProperty);
			scaleProperty.setEaseType(easeType);
			// Not started here: the caller either inserts it into a flow or passes it to
			// Go.addTween.
			var scale = new GoTween(obj.transform, duration, scaleTween, delegate(AbstractGoTween t) { });

			return scale;
		}

		void FadeOut(System.Action onCompletion)
		{
			StartCoroutine(FadeOutCoroutine(onCompletion));
		}

		IEnumerator FadeOutCoroutine(System.Action onCompletion)
		{
			// The loops must stop before shrinking, or they would keep rescaling the objects
			// during the fade-out.
			if (_fadeInTween != null)
			{
				_fadeInTween.destroy();
			}
			if (_progressBarTween != null)
			{
				_progressBarTween.destroy();
			}
			if (_downloadTextTween != null)
			{
				_downloadTextTween.destroy();
			}
			// Shrinks from the current scale, wherever the scale-in or pulse left it.
			var progressBarTween = GetScaleTween(_dimmedProgressBar.gameObject, _dimmedProgressBar.transform.localScale, Vector3.zero, 1f, GoEaseType.SineIn);
			var downloadTextTween = GetScaleTween(_downloadingText.gameObject, _downloadingText.transform.localScale, Vector3.zero, 1f, GoEaseType.SineIn);
			Go.addTween(progressBarTween);
			Go.addTween(downloadTextTween);

			// The wait matches the 1 s tween duration, so onCompletion runs once both objects have
			// reached zero.
			yield return new WaitForSeconds(1f);

			if (onCompletion != null)
			{
				onCompletion();
			}
		}
	}
}
