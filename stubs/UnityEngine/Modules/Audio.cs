// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): a source keeps its clip, volume, pitch, loop and
// play state; playing advances over the engine's frames (unscaled time, held while AudioListener.pause) and stops by
// itself when the clip's length has passed, unless looping. No sound is made; a blank clip lasts 1 second.
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }

		public float length { get { return 1f; } }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : MonoBehaviour
	{
		AudioClip currentClip;
		float currentVolume = 1f, currentPitch = 1f, position;
		bool playing, paused, destroyWhenDone;

		public bool loop;
		public bool playOnAwake = true;
		public AudioMixerGroup outputAudioMixerGroup;

		public AudioClip clip { get { return currentClip; } set { currentClip = value; } }
		public float volume { get { return currentVolume; } set { currentVolume = Mathf.Clamp01(value); } }
		public float pitch { get { return currentPitch; } set { currentPitch = value; } }
		public bool isPlaying { get { return playing && !paused; } }

		public void Play()
		{
			if (currentClip == null) return;
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			playing = true; paused = false; position = 0f;
		}
		public void Stop() { playing = false; paused = false; position = 0f; }
		public void Pause() { if (playing) paused = true; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			var shot = new GameObject("One shot audio").AddComponent<AudioSource>();
			shot.transform.position = position;
			shot.destroyWhenDone = true;
			shot.clip = clip; shot.volume = volume;
			shot.Play();
		}

		void OnEnable() { if (playOnAwake && currentClip != null && !playing) Play(); }
		void OnDisable() { Stop(); }

		void Update()
		{
			if (!playing || paused || AudioListener.pause) return;
			position += Time.unscaledDeltaTime * Mathf.Abs(currentPitch);
			float length = currentClip == null ? 0f : currentClip.length;
			if (position < length) return;
			if (loop && length > 0f) { position %= length; return; }
			Stop();
			if (destroyWhenDone) Destroy(gameObject);
		}
	}
}

namespace UnityEngine.Audio
{
	// Stand-in for Unity's audio mixer: keeps the values of its exposed parameters; no sound is mixed.
	public class AudioMixer : Object
	{
		readonly System.Collections.Generic.Dictionary<string, float> parameters = new System.Collections.Generic.Dictionary<string, float>();
		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object
	{
		AudioMixer mixer;
		public AudioMixer audioMixer { get { return mixer ?? (mixer = new AudioMixer { name = name }); } }
	}
}
