namespace MelriRia
{
    public enum MachineType
    {
        DEFAULT,
        CLASSIC,
        RAINBOW,
        NEW,
        CASCADE
    }
}
