using System;
using MelriRia;
using UnityEngine;
using System.Collections.Generic;

using G = Go;
using C = GoTweenConfig;
using P = FloatTweenProperty;
using T = GoTween;

namespace MelriRia
{
/// <summary>
/// RequireComponent makes sure GetComponent in Awake finds an AudioSource.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class SoundManager : MonoBehaviour 
{
    /// <summary>
    /// Audio mixers
    /// </summary>
    public AudioSource secondarySource;                     //Plays music that go over the first source..

    /// <summary>
    /// Audio source that plays the background music
    /// </summary>
    private AudioSource source;

	/// <summary>
	/// Set by the last instance to Awake; sharedManager() returns null before any Awake.
	/// </summary>
	private static SoundManager sharedManagerInstance;

	private float _applicationMusicSetting = 0.5f;	
	/// <summary>
	/// The setter maps 0..1 to mixer decibels: 0 gives -80, otherwise 40 * v - 40, so 0.5 gives -20
	/// and 1 gives 0. It needs source to have an output mixer group.
	/// </summary>
	public float musicValueCoefficient 
	{
		get {return _applicationMusicSetting;}
		set {
			_applicationMusicSetting = value;
			if(_applicationMusicSetting == 0){
				source.outputAudioMixerGroup.audioMixer.SetFloat(A.j.wg(81277), -80);
			}
			else{
				source.outputAudioMixerGroup.audioMixer.SetFloat(A.j.wg(81277), 40 * _applicationMusicSetting - 40);
			}
		}
	}

	private float _applicationEffectsSetting = 0.25f;	
	public float effectsValueCoefficient 
	{
		get { return _applicationEffectsSetting; }
		set
		{
			_applicationEffectsSetting = value;
		}
	}

	//Holds all of the SoundEntrys to keep track of if they can be played again
	private Dictionary<string, BlockingSoundForIntervalEntry> lockedEffects = new Dictionary<string, BlockingSoundForIntervalEntry>();

	private float cachedVolume;

	private bool paused;

    private Dictionary<AudioSource, AudioSourceTweenHelper> playingSources = new Dictionary<AudioSource, AudioSourceTweenHelper>();

    public static SoundManager sharedManager ()
	{
		return sharedManagerInstance;
	}

	void Awake()
	{
		sharedManagerInstance = this;

		cachedVolume = AudioListener.volume;
		source = GetComponent<AudioSource> ();
        // PauseManager.sharedManager() must already exist when this Awake runs.
        PauseManager.sharedManager().OnPause += this.OnPause;
        PauseManager.sharedManager().OnUnPause += OnUnPase;

		cachedVolume = AudioListener.volume;
    }

	void Start()
	{
		if(source.outputAudioMixerGroup != null)
		{
			source.outputAudioMixerGroup.audioMixer.GetFloat(A.j.wg(81277), out _applicationMusicSetting);
			// The inverse of the setter: -20 dB reads back as 0.5, and a mixer left at -80 reads
			// back as -1.
			_applicationMusicSetting = (_applicationMusicSetting + 40) / 40;
		}
	}

    public void LoadSpinSound(string resourceTag)
    {
        source.clip = ResourceManager.sharedManager.LoadSound(A.j.wg(53354), resourceTag);
    }

    /// <summary>
    /// AudioListener.pause pauses every source in the scene, not only these.
    /// </summary>
    void OnPause()
    {
        paused = true;
        AudioListener.pause = true;
    }

    void OnUnPase()
    {
        paused = false;
        AudioListener.pause = false;
    }

    public void crossInSpinSound()
	{	
		playSpinSound(1f);
	    fadeOutSecondryBackgroundMusic();
	}

	public void crossInBackgroundMusic(AudioClip backgroundMusic)
	{
		stopSpinSound(0.05f);
		secondarySource.volume = 0f;
		secondarySource.loop = true;
		secondarySource.clip = backgroundMusic;
		
		secondarySource.Play();
		//Start a Go Tween on the source
		fadeSource(secondarySource,0.05f,1);
	}

	public void fadeOutSecondryBackgroundMusic()
	{
		//Start a Go Tween on the source
		fadeSource(secondarySource,1,0);
    }

	//should be used for level up sounds so the sound can play and then fade back into this background sound
	public void playLevelUpSound(string resourceRequestTag)
	{
		stopSpinSound(.1f);
		secondarySource.loop = false;
		secondarySource.volume = 0f;

		secondarySource.clip = ResourceManager.sharedManager.LoadSound(A.j.wg(81290), resourceRequestTag);
		
		secondarySource.Play();
		//Start a Go Tween on the source
		fadeSource(secondarySource,.1f,1);
	}

    void fadeSource(AudioSource source, float duration, int newVolume)
    {
        fadeSource(source, duration, newVolume, null);
    }

    public void FadeSource(AudioSource source, float duration, int newVolume)
    {
        fadeSource(source, duration, newVolume);
    }

    // fades the source out
    public void FadeSource(AudioSource source, float duration)
    {
        fadeSource(source, duration, 0);
    }

    /// <summary>
    /// One helper per AudioSource is kept while its fade runs. Completion removes it, so the next
    /// fade builds a new helper.
    /// </summary>
    void fadeSource(AudioSource source, float duration, int newVolume,Action<AbstractGoTween> onComplete)
    {
        AudioSourceTweenHelper helper = null;

        if (playingSources.ContainsKey(source))
        {
            helper = playingSources[source];
        }
        else
        {
            helper = new AudioSourceTweenHelper(source);
            playingSources.Add(source, helper);
        }

        fadeSourceHelper(helper, duration, newVolume, onComplete);
    }

    void fadeSourceHelper(AudioSourceTweenHelper source, float duration, int newVolume, Action<AbstractGoTween> onComplete)
	{
		// A new fade on the same helper kills the running one, so two fades never drive the same
		// volume.
		Go.killAllTweensWithTarget (source);
		var config = new C();
        // newVolume is an int, so the fades here only go to 0 or 1.
        var porp = new P(A.j.wg(81317), newVolume);
        config.addTweenProperty(porp);
		var tween = new T(source, duration, config, (t) => { 
			playingSources.Remove(source._audioSource);

            if(onComplete != null)
                onComplete(t);
        });
		
		Go.addTween(tween);
	}

    public void playSpinSound()
    {
        playSpinSound(1f);
    }
	
	// Plays spins sound in a looped manner, with the volume set by setMusicVolume
    public void playSpinSound(float fadeDuration)
	{
		if(source != null)
		{
			source.loop = true;
			source.Pause();
			source.Play();
			//Start a Go Tween on the source
			fadeSource(source,fadeDuration,1);
		}
    }


    public void stopSpinSound()
    {
        stopSpinSound(2f);
    }
	public void stopSpinSound(float fadeDuration)
	{
		// When the fade completes, the source is paused rather than stopped.
		fadeSource(source, 2f, 0, t => { source.Pause(); });
	}

	/// <summary>
	/// Loads and plays a sound from a specific resoure as a  SoundFx
	/// </summary>
	/// <param name="soundPath">The name of the audio file located in Resources/Audio/....</param>
	public void playEffect(string soundPath)
	{
		AudioClip clip = Resources.Load(soundPath) as AudioClip;
		playEffectAndDestroy(clip);
	}

    public void PlayEffect(AudioClip soundEffect, float pitch)
    {
        playEffectAndDestroy(soundEffect, pitch);
    }

    /// <summary>
    /// Plays the sound and destroys it after it has been played. 
    /// Used for when game sounds have to be interupted and any sound playing needs to be stopped. 
    /// </summary>
    /// <param name="soundEffect"></param>
    public void playEffect(AudioClip soundEffect)
    {
        playEffectAndDestroy(soundEffect);
    }

    /// <summary>
    /// Plays a sound attached to a temporary audio source created at the world origin
    /// audio source gets destroyed when sound has finished playing
    /// </summary>
    /// <param name="soundEffect"></param>
    public void playEffectAndDestroy(AudioClip soundEffect)
    {
        if (soundEffect != null)
        {
            // PlayClipAtPoint makes a temporary source that Unity removes when the clip ends; its
            // volume is the effects setting.
            AudioSource.PlayClipAtPoint(soundEffect, Vector3.zero, effectsValueCoefficient);
        }
        else
        {
            LogManager.sharedManager.LogWarnning(A.j.wg(81338));
        }
    }

    /// <summary>
    /// Plays a sound attached to an audio source added to this object
    /// audio source gets destroyed after one second
    /// </summary>
    /// <param name="soundEffect"></param>
    public void playEffectAndDestroy(AudioClip soundEffect, float pitch)
    {
        if (soundEffect != null)
        {
            AudioSource source = playEffectFromClip(soundEffect, pitch);
            // The component is removed after 1 s whatever the clip length, so a longer clip (or
            // one slowed by pitch) is cut off.
            Destroy(source, 1);
        }
        else
        {
            LogManager.sharedManager.LogWarnning(A.j.wg(81338));
        }
    }

    public AudioSource playEffectFromClip(AudioClip soundEffect)
    {
        return playEffectFromClip(soundEffect, 1f);
    }
    public AudioSource playEffectFromClip(AudioClip soundEffect, float pitch)
    {
        // Each call adds a new AudioSource to this GameObject. The caller owns it, and it stays
        // until destroyed, for example by StopEffect.
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = soundEffect;
        source.pitch = pitch;
        source.volume = effectsValueCoefficient;
        source.Play();

        return source;
    }

    public void StopEffect(AudioSource audioSource)
    {
        audioSource.Stop();
        // DestroyImmediate removes the component at once instead of at the end of the frame.
        DestroyImmediate(audioSource);
    }

    /// <summary>
    /// Plays a looped sound only stops sound when StopEffect is called
    /// </summary>
    /// <param name="soundEffect"></param>
    /// <returns></returns>
    public AudioSource PlayEffectLooped(AudioClip soundEffect)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = soundEffect;
        source.loop = true;
        source.volume = effectsValueCoefficient;
        source.Play();
        return source;
    }

    /// <summary>
    /// The component stays on the object; StopEffect is the call that removes it.
    /// </summary>
    public void StopEffectLooped(AudioSource audioSource)
    {
        audioSource.Stop();
        audioSource.loop = false;
    }

	// Change the background music
	public void changeBackgroundMusic(AudioClip newClip)
	{
		source.clip = newClip;
	}

	/// <summary>
	/// Plays a sound and blocks it from playing untill interval expires
	/// </summary>
	/// <returns><c>true</c>, if effect was played, <c>false</c> otherwise.</returns>
	public bool playEffectAndBlockForInterval(AudioClip sound, string effectTag, float interval)
	{
		// While the tag is locked, the call returns false and plays nothing. Update lifts the lock
		// once the interval has passed.
		if(lockedEffects.ContainsKey(effectTag)){
			return false;
		}

		BlockingSoundForIntervalEntry entry = new BlockingSoundForIntervalEntry(effectTag, interval);

		lockedEffects.Add(effectTag, entry);

		playEffectAndDestroy(sound);

		return true;
	}

	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	void Update()
	{
		// DateTime.Now is wall-clock time, so locks expire during pause and with Time.timeScale at
		// 0.
		DateTime currentTime = DateTime.Now;

		// Keys are collected first because removing from a Dictionary during foreach throws
		// InvalidOperationException.
		List<string> itemsToRemove = new List<string>();

		foreach (KeyValuePair<string, BlockingSoundForIntervalEntry> item in lockedEffects)
		{
			//This sound has expired unlock it
			if(currentTime.Subtract(item.Value.lastPlayed).TotalSeconds > item.Value.secondsInterval)
			{
				itemsToRemove.Add(item.Key);
			}
		}

		foreach (var item in itemsToRemove)
		{
			lockedEffects.Remove(item);
		}
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			AudioListener.volume = cachedVolume;
		}
		else
		{
			// The volume is stored on focus loss and restored on regain, so a change made while
			// unfocused is overwritten.
			cachedVolume = AudioListener.volume;
			AudioListener.volume = 0;
		}
	}

}
}
