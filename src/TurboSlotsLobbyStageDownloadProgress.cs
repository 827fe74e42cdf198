/*
 * Shows a download progress overlay on a lobby stage button. StartDownloadSequence reveals the
 * group, resets the progress bar, shrinks the button, and starts an endlessly alternating text
 * fade. SetProgress then updates the bar. FinishDownloadSequence hides the group, scales the
 * button back up, and kills the text tweens, which is the only thing that stops the fade loop.
 */
using UnityEngine;

public class TurboSlotsLobbyStageDownloadProgress : MonoBehaviour
{
	private enum FadeDirection
	{
		FadeIn = 0,
		FadeOut = 1
	}

	private enum ScaleDirection
	{
		ScaleUp = 0,
		ScaleDown = 1
	}

	public GameObject _stageDownloadGroup;

	public tk2dSprite _downloadingTextSprite;

	public tk2dClippedSprite _downloadProgressSprite;

	public GameObject _stageButton;

	private void Awake()
	{
		// Hidden from the start, so the overlay appears only after StartDownloadSequence.
		SetVisibility(show: false);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void RunTextFadeAnimation(FadeDirection direction)
	{
		Color value;
		if (direction == FadeDirection.FadeIn)
		{
			value = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			// This colour keeps the default alpha of 1, so the fade dims the text to grey rather
			// than making it transparent.
			value = new Color(0.5f, 0.5f, 0.5f);
		}
		GoTweenConfig goTweenConfig = new GoTweenConfig();
		ColorTweenProperty prop = new ColorTweenProperty("stage_download_message", value);
		GoTweenConfig goTweenConfig2 = goTweenConfig.addTweenProperty(prop);
		GoTweenConfig goTweenConfig3 = goTweenConfig.setEaseType(GoEaseType.SineInOut);
		// Each one-second tween starts the opposite fade when it completes, giving a loop with no
		// end of its own.
		GoTween goTween = new GoTween(_downloadingTextSprite, 1f, goTweenConfig, delegate
		{
			FadeDirection direction2 = (direction == FadeDirection.FadeIn) ? FadeDirection.FadeOut : FadeDirection.FadeIn;
			RunTextFadeAnimation(direction2);
		});
		Go.addTween(goTween);
	}

	private void RunButtonScaleAnimation(ScaleDirection direction)
	{
		Vector3 toValue = new Vector3(1f, 1f, 1f);
		if (direction == ScaleDirection.ScaleDown)
		{
			// The button shrinks to 75% in x and y, and z stays at 1.
			toValue = new Vector3(0.75f, 0.75f, 1f);
		}
		GoTweenConfig goTweenConfig = new GoTweenConfig();
		ScaleTweenProperty prop = new ScaleTweenProperty(toValue);
		GoTweenConfig goTweenConfig2 = goTweenConfig.addTweenProperty(prop);
		GoTweenConfig goTweenConfig3 = goTweenConfig.setEaseType(GoEaseType.SineInOut);
		GoTween goTween = new GoTween(_stageButton.transform, 0.5f, goTweenConfig, delegate
		{
		});
		Go.addTween(goTween);
	}

	private void SetVisibility(bool show)
	{
		_stageDownloadGroup.SetActive(show);
	}

	public void StartDownloadSequence()
	{
		SetVisibility(show: true);
		SetProgress(0f);
		RunButtonScaleAnimation(ScaleDirection.ScaleDown);
		RunTextFadeAnimation(FadeDirection.FadeOut);
	}

	public void FinishDownloadSequence()
	{
		SetVisibility(show: false);
		RunButtonScaleAnimation(ScaleDirection.ScaleUp);
		// Killing the tweens that target the sprite breaks the fade chain, because the next fade
		// is only queued from a completion callback.
		Go.killAllTweensWithTarget(_downloadingTextSprite);
	}

	public void SetProgress(float progress)
	{
		// Clamping keeps the clip height within 0 to 1, so an input of 1.3 becomes 1 and -0.2
		// becomes 0.
		float height = Mathf.Clamp(progress, 0f, 1f);
		Rect clipRect = _downloadProgressSprite.ClipRect;
		// Only the height changes, so the bar fills vertically while the rect's x, y and width are
		// left as they were.
		clipRect.height = height;
		_downloadProgressSprite.ClipRect = clipRect;
	}
}
