/*
 * Three fixed line counts whose integer values equal the counts: 1, 9 and 25.
 */
namespace MelriRia
{
    public enum LineQuantity
    {
        ONE = 1,
        NINE = 9,
        TWENTY_FIVE = 25
    }
}
