// Stand-in for the After Effects importer's AfterEffectAnimation: keeps its frame, direction and play state and steps its frames over the engine's
// frames (totalFrames at frameDuration seconds each, scaled by timeScale); each frame entered goes to OnEnterFrame and the object's
// AEAnimationEventNotifier, and the end of a non-looping run calls OnAnimationComplete. Opacity (also faded by AnimateOpacity) and tint are kept; nothing is drawn.
using System;
using UnityEngine;

public class AfterEffectAnimation : MonoBehaviour
{
	public int totalFrames = 30;
	public float frameDuration = 1f / 30f;
	public float timeScale = 1f;
	public float opacity = 1f;
	public Color MaterialColor = Color.white;
	public bool Loop;
	public bool PlayOnStart = true;
	public bool PlayBackwards;

	public Action OnAnimationComplete;
	public Action<int> OnEnterFrame;

	public int currentFrame { get; private set; }
	public bool isPlaying { get; private set; }
	public int lastFrame { get { return Math.Max(0, totalFrames - 1); } }

	float elapsed;
	float opacityFrom, opacityTo, opacityDuration, opacityElapsed = -1f;

	void Start()
	{
		if (PlayOnStart) Play();
	}

	public void Play()
	{
		if (!isPlaying && currentFrame == (PlayBackwards ? 0 : lastFrame)) GoToFrame(PlayBackwards ? lastFrame : 0);
		isPlaying = true;
	}

	public void Stop() { isPlaying = false; }

	public void GoToAndPlay(int frame)
	{
		GoToFrame(frame);
		isPlaying = true;
	}

	public void GoToAndStop(int frame)
	{
		isPlaying = false;
		GoToFrame(frame);
	}

	public void AnimateOpacity(float from, float to, float duration)
	{
		opacity = from;
		opacityFrom = from; opacityTo = to; opacityDuration = duration; opacityElapsed = 0f;
		if (duration <= 0f) { opacity = to; opacityElapsed = -1f; }
	}

	// Applies MaterialColor and opacity to what is drawn: nothing is drawn, so the values are only kept.
	public void UpdateColor() { }

	void GoToFrame(int frame)
	{
		elapsed = 0f;
		currentFrame = Mathf.Clamp(frame, 0, lastFrame);
		EnterFrame(currentFrame);
	}

	void Update()
	{
		if (opacityElapsed >= 0f)
		{
			opacityElapsed += Time.deltaTime;
			opacity = Mathf.Lerp(opacityFrom, opacityTo, opacityElapsed / opacityDuration);
			if (opacityElapsed >= opacityDuration) opacityElapsed = -1f;
		}
		if (!isPlaying || frameDuration <= 0f) return;
		elapsed += Time.deltaTime * timeScale;
		while (isPlaying && elapsed >= frameDuration)
		{
			elapsed -= frameDuration;
			int next = currentFrame + (PlayBackwards ? -1 : 1);
			if (next < 0 || next > lastFrame)
			{
				if (Loop) { currentFrame = PlayBackwards ? lastFrame : 0; EnterFrame(currentFrame); continue; }
				isPlaying = false;
				elapsed = 0f;
				if (OnAnimationComplete != null) OnAnimationComplete();
				return;
			}
			currentFrame = next;
			EnterFrame(next);
		}
	}

	void EnterFrame(int frame)
	{
		if (OnEnterFrame != null) OnEnterFrame(frame);
		var notifier = GetComponent<AEAnimationEventNotifier>();
		if (notifier != null) notifier.FrameEntered(frame);
	}
}
