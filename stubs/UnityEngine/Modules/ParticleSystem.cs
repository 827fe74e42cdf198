// Stand-in for Unity's ParticleSystem: keeps its play state and start settings over the engine's frames. A looping
// system plays until stopped; one that does not loop plays for its duration and until the last particles' lifetime is
// over. Emit adds particles that live startLifetime seconds (particleCount). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : MonoBehaviour
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startLifetime = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public bool enableEmission = true;

		bool playing;
		float playTime;
		readonly List<float> particleDeaths = new List<float>();

		public bool isPlaying { get { return playing; } }
		public int particleCount { get { return particleDeaths.Count; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!playing) playTime = 0f;
			playing = true;
			if (withChildren) foreach (var child in Children()) child.Play(false);
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			playing = false;
			if (withChildren) foreach (var child in Children()) child.Stop(false);
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++) particleDeaths.Add(Time.time + startLifetime);
		}

		IEnumerable<ParticleSystem> Children()
		{
			foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) yield return ps;
		}

		void OnEnable() { if (playOnAwake) Play(false); }

		void Update()
		{
			particleDeaths.RemoveAll(t => t <= Time.time);
			if (!playing) return;
			playTime += Time.deltaTime;
			if (!loop && playTime >= duration + startLifetime) playing = false;
		}
	}
}
