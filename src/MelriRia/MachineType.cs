/*
 * Three machine kinds, numbered 0 to 2 in declaration order: DEFAULT, CLASSIC and CASCADE.
 */
namespace MelriRia
{
    public enum MachineType
    {
        DEFAULT,
        CLASSIC,
        CASCADE
    }
}
