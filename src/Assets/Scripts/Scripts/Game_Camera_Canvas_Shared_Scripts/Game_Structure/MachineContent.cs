namespace MelriRia
{
    // folders of a machine's content (resources loaded with the machine's tag)
    public static class MachineContent
    {
        public const string SOUND_FOLDER = "Sounds";
        public const string PARTICLE_FOLDER = "Particles";
    }
}
