/*
 * Machine table layouts named after their dimensions, e.g. 3X5, or per-reel counts such as
 * 4X4X4X3X2.
 */
namespace MelriRia
{
    public enum MachineTableType
    {
        TABLE_3X5,
        TABLE_4X5,
        TABLE_3X3,
        TABLE_1X3,
        TABLE_4X4X4X3X2,
        TABLE_3X4X4X4X3,
        TABLE_6X6
    }
}
