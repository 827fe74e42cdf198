/*
 * Download indicator for a lobby stage. It has a progress bar drawn by clipping a sprite, a
 * "downloading" text sprite that pulses, and an optional play button shown after success.
 * StartDownloadSequence shows the group, resets progress to 0, hides and shrinks the play button,
 * and starts the pulse. SetProgress updates the clip width. FinishDownloadSequence hides the
 * group, and on success shows the play button, scales it up and plays a sound. It then stops the
 * pulse by killing the tweens on the text sprite. The group is hidden from Awake on.
 */
using UnityEngine;
using System;


public class SlotBonanzaLobbyStageDownloadProgress : MonoBehaviour
{
#region gui vars
	public GameObject _stageDownloadGroup;
	public tk2dSprite _downloadingTextSprite;
	public tk2dClippedSprite _downloadProgressSprite;

	public GameObject _stageButton;

	public GameObject endOfDownloadPlayButton;
	public AudioSource endOfDownloadSoundEffect;

	public  bool showPlayButtonOnFinishDownload = false;

#endregion

	private enum FadeDirection
	{
		FadeIn,
		FadeOut
	}
	private enum ScaleDirection
	{
		ScaleUp,
		ScaleDown
	}


	void Awake()
	{
		SetVisibility(false);
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Each one-second tween starts the opposite direction when it completes. The text therefore
	/// alternates between white and half grey until FinishDownloadSequence kills tweens on that
	/// sprite.
	/// </summary>
	private void RunTextFadeAnimation(FadeDirection direction)
	{

		Color endColor;

		if(direction == FadeDirection.FadeIn)
		{
			endColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else
		{
			endColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}

		GoTweenConfig configuration = new GoTweenConfig ();
		ColorTweenProperty colorProp = new ColorTweenProperty (endColor, false);
		configuration.addTweenProperty(colorProp);
		configuration.setEaseType (GoEaseType.SineInOut);

		GoTween tween = new GoTween(_downloadingTextSprite, 1.0f, configuration, delegate(AbstractGoTween t) {
			FadeDirection newDirection = direction == FadeDirection.FadeIn ? FadeDirection.FadeOut : FadeDirection.FadeIn;
			RunTextFadeAnimation(newDirection);
		});
		Go.addTween (tween);
	}

	private void RunButtonScaleAnimation(ScaleDirection direction)
	{
		Vector3 endVector;
		
		if(direction == ScaleDirection.ScaleDown)
		{
			endVector = new Vector3(0.75f, 0.75f, 1.0f);
		}
		else
		{
			endVector = new Vector3(1.0f, 1.0f, 1.0f);
		}
		
		GoTweenConfig configuration = new GoTweenConfig ();
		ScaleTweenProperty colorProp = new ScaleTweenProperty (endVector, false);
		configuration.addTweenProperty(colorProp);
		configuration.setEaseType (GoEaseType.SineInOut);

		// The scale tween is added only when the flag is set, and StartDownloadSequence is what
		// sets it.
		if (showPlayButtonOnFinishDownload) 
		{
			GoTween tween = new GoTween (endOfDownloadPlayButton.transform, 0.5f, configuration, delegate(AbstractGoTween t) {
			});
			Go.addTween (tween);	
		}
	}

	private void SetVisibility(bool show)
	{
		_stageDownloadGroup.SetActive(show);
	}

	public void StartDownloadSequence()
	{
		showPlayButtonOnFinishDownload=true;
		endOfDownloadPlayButton.SetActive (false);
		

		// The scale is reduced by 1 on x and y unless it is already (0,0,1). From (1,1,1) this
		// gives (0,0,1), so the later scale-up to (1,1,1) grows the button from nothing.
		if (!endOfDownloadPlayButton.transform.localScale.Equals (new Vector3(0.0f, 0.0f, 1.0f))) 
		{
			endOfDownloadPlayButton.transform.localScale-=new Vector3(1.0f,1.0f,0.0f); 

		}


		SetVisibility (true);

		SetProgress (0.0f);
		RunTextFadeAnimation(FadeDirection.FadeOut);
	}

	public void FinishDownloadSequence(bool downloadSucceded)
	{
		SetVisibility (false);
		if (downloadSucceded) {
						if (showPlayButtonOnFinishDownload) {
							if(showPlayButtonOnFinishDownload)
								endOfDownloadPlayButton.SetActive (true);
							RunButtonScaleAnimation (ScaleDirection.ScaleUp);
							endOfDownloadSoundEffect.Play ();
						}
						
				}
		// Stops the endless pulse, whatever the download result.
		Go.killAllTweensWithTarget (_downloadingTextSprite);

	}

	public void SetProgress(float progress)
	{
		// Clamping keeps the width in 0 to 1, so 1.3 becomes 1 and -0.2 becomes 0. Only the width
		// of the clip rect changes.
		float newClipSize = Mathf.Clamp (progress, 0.0f, 1.0f);
		Rect oldClipRect = _downloadProgressSprite.ClipRect; 
		oldClipRect.width = newClipSize;
		_downloadProgressSprite.ClipRect = oldClipRect;
	}

}
