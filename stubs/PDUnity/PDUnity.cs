// Stand-in for 71Squared's Particle Designer player (PDUnity): keeps whether its emitter is playing; nothing is drawn.
using UnityEngine;

namespace SeventyOneSquared
{
	public class PDUnity : MonoBehaviour
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		// Restarts the emitter from its first particle.
		public void reset() { isPlaying = true; }
	}
}
