public partial class PlayerPreferncesEntry
{
    /// <summary>
    /// JSON field names for an entry's key, value and type.
    /// </summary>
    public const string KEY_JSON_KEY = "key";
    public const string VALUE_JSON_KEY = "value";
    public const string TYPE_JSON_KEY = "type";
}
