/*
 * Names of the sound and particle folders in machine content.
 */
namespace MelriRia
{
    public static class MachineContent
    {
        public const string SOUND_FOLDER = "Sounds";
        public const string PARTICLE_FOLDER = "Particles";
    }
}
