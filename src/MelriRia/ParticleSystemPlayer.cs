/*
 * Plays or stops, together, every Unity ParticleSystem and every PDUnity emitter under this
 * object, inactive children included.
 */
using UnityEngine;

namespace MelriRia
{
    public class ParticleSystemPlayer : MonoBehaviour, IParticleSystem
    {
        public void Play()
        {
            // Children are searched on each call, so effects added later are included; false stops
            // Play from recursing, since each child system is already in the list.
            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
                particles.Play(false);
            foreach (SeventyOneSquared.PDUnity emitter in GetComponentsInChildren<SeventyOneSquared.PDUnity>(true))
                emitter.Play();
        }

        public void Stop()
        {
            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
                particles.Stop(false);
            foreach (SeventyOneSquared.PDUnity emitter in GetComponentsInChildren<SeventyOneSquared.PDUnity>(true))
                emitter.Stop();
        }
    }
}
