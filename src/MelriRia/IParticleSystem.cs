/*
 * Minimal particle system abstraction that can only be played and stopped.
 */
namespace MelriRia
{
    public interface IParticleSystem
    {
        void Play();
        void Stop();
    }
}
