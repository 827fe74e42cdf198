/// <summary>
/// Persists the mute flag through PlayerPreferencesWriter as 1 or 0; load keeps the current value
/// when no key exists and treats any stored value other than 1 as unmuted.
/// </summary>
public class SettingsData
{
    // Settings
    public bool mute;
    public static readonly string MUTE_SETTING_TAG = A.j.wg(77070);

    public void save()
    {
        PlayerPreferencesWriter.SetInt(MUTE_SETTING_TAG, (mute ? 1 : 0));
        PlayerPreferencesWriter.Save();
    }

    public void load()
    {
        if (PlayerPreferencesWriter.HasKey(MUTE_SETTING_TAG))
        {
            mute = (PlayerPreferencesWriter.GetInt(MUTE_SETTING_TAG) == 1 ? true : false);
        }
    }
}
