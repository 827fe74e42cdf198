// Stand-in for 71Squared's Particle Designer player (PDUnity): its emitter is played, stopped and reset; nothing is drawn.
using UnityEngine;

namespace SeventyOneSquared
{
	public class PDUnity : MonoBehaviour
	{
		public void Play() { }
		public void Stop() { }
		// Restarts the emitter from its first particle.
		public void reset() { }
	}
}
