public class PayTableValue
{
    public enum PayTableValueType
    {
        BET_MULTIPLIER,
        // the value is the number of matches needed (match any), or the special win of a special symbol (free spins, bonus multiplier...)
        MIN_MATCH,
        /// <summary>
        /// SPECIAL is an alias with the same underlying value as MIN_MATCH, so the two can't be
        /// told apart at runtime.
        /// </summary>
        SPECIAL = MIN_MATCH
    }

    public PayTableValueType type;
    public int[] values;

    public PayTableValue(PayTableValueType type, int[] values)
    {
        this.type = type;
        this.values = values;
    }
}
