/*
 * Wraps an AudioSource so its volume can be read and written as a plain float property.
 */
using UnityEngine;

public class AudioSourceTweenHelper
{
	public AudioSource _audioSource;

	public AudioSourceTweenHelper(AudioSource audioSource)
	{
		_audioSource = audioSource;
	}

	public float volumeProp
	{
		get { return _audioSource.volume; }
		set { _audioSource.volume = value; }
	}
}
