// Working replacement for 2D Toolkit's sprite animation: an animator plays a clip of its library over the engine's
// frames (frames / fps seconds), shows each frame's sprite on its tk2d sprite, loops or stops by the clip's wrap mode,
// and calls AnimationCompleted when a clip that does not loop ends. A blank library (its art is not shipped) records
// each clip asked for by name ("Default" for the default clip) as a one-frame clip that plays once.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once, Single }

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
	bool? blank;

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (var clip in clips ?? new tk2dSpriteAnimationClip[0]) if (clip != null && clip.name == name) return clip;
		if (blank == null) blank = clips == null || clips.Length == 0;
		if (blank != true || string.IsNullOrEmpty(name)) return null;
		var recorded = new tk2dSpriteAnimationClip { name = name, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
		clips = new List<tk2dSpriteAnimationClip>(clips ?? new tk2dSpriteAnimationClip[0]) { recorded }.ToArray();
		return recorded;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation library;
	[SerializeField] int defaultClipId;
	public bool playAutomatically;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int shownFrame = -1;
	bool playing;

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

	public tk2dSpriteAnimationClip DefaultClip
	{
		get
		{
			if (library == null) return null;
			var clips = library.clips;
			return clips != null && defaultClipId >= 0 && defaultClipId < clips.Length ? clips[defaultClipId] : library.GetClipByName("Default");
		}
	}

	public tk2dSpriteAnimationClip GetClipByName(string name) { return library == null ? null : library.GetClipByName(name); }

	public void Play() { Play(currentClip ?? DefaultClip); }
	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null) { Debug.LogError("tk2dSpriteAnimator: no clip to play on " + name); return; }
		currentClip = clip;
		clipTime = 0f;
		shownFrame = -1;
		playing = true;
		ShowFrame(0);
	}

	void Start() { if (playAutomatically) Play(DefaultClip); }

	void Update()
	{
		if (!playing || currentClip == null) return;
		clipTime += Time.deltaTime;
		int count = Math.Max(1, currentClip.frames == null ? 0 : currentClip.frames.Length);
		int frame = currentClip.fps > 0f ? (int)(clipTime * currentClip.fps) : 0;
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) { ShowFrame(frame % count); return; }
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single) count = 1;
		if (frame < count) { ShowFrame(frame); return; }
		ShowFrame(count - 1);
		playing = false;
		if (AnimationCompleted != null) AnimationCompleted(this, currentClip);
	}

	void ShowFrame(int index)
	{
		if (index == shownFrame) return;
		shownFrame = index;
		var frames = currentClip.frames;
		if (frames == null || index >= frames.Length || frames[index] == null || frames[index].spriteCollection == null) return;
		var sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null) sprite.SetSprite(frames[index].spriteCollection, frames[index].spriteId);
	}
}
