public partial class PlayerPreferncesEntry
{
    /// <summary>
    /// One synced preference in wire form; val is always text and type holds a PlayerPreferenceType
    /// number.
    /// </summary>
    public string key;
    public string val;
    public int    type;

    public PlayerPreferncesEntry(string key, string val, int type)
    {
        this.key  = key;
        this.val  = val;
        this.type = type;
    }

    /// <summary>
    /// Builds the object that syncValue reads back, using the same three field-name constants.
    /// </summary>
    public JSONObject toJSONObject()
    {
        JSONObject json = new JSONObject();
        json.AddField(KEY_JSON_KEY, key);
        json.AddField(VALUE_JSON_KEY, val);
        json.AddField(TYPE_JSON_KEY, type);
        return json;
    }
}
