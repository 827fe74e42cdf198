using System;
using UnityEngine;

/// <summary>
/// Handles all Unity player prefs writing to make things more customizable
/// </summary>
public class PlayerPreferencesWriter
{
    public static readonly string DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY = "did_see_puzzle_side_experience";

    /// <summary>
    /// An empty string marks the suffix as not yet computed. Once set it is never recomputed, so
    /// later fbid changes are not picked up.
    /// </summary>
    private static string m_appIDandFBIDPrefix = string.Empty;
    private static string m_fbid = string.Empty;

    /// <summary>
    /// Despite the name, this is appended to the end of every key. With APP_ID "A" and an empty
    /// fbid, "level" becomes "levelA".
    /// </summary>
    private static string appIDandFBIDPrefix
    {
        get
        {
            if (m_appIDandFBIDPrefix.Equals(string.Empty))
            {
                m_appIDandFBIDPrefix = MelriRia.GameConfig.data.APP_ID + fbid;
            }
            return m_appIDandFBIDPrefix;
        }
    }
    public static readonly string FBID_FROM_LOGIN_STRING = "FBID";
    public static string fbid
    {
        get { return m_fbid; }
    }

    /// <summary>
    /// Sets the player preference string
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <param name="val">Value for this playerpref</param>
    public static void SetString(string key, string val)
    {
        key += appIDandFBIDPrefix;
        PlayerPrefs.SetString(key, val);
    }

    /// <summary>
    /// Gets the player preference string
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <returns>String value for the given key</returns>
    public static string GetString(string key)
    {
        // Migration: if only the old unsuffixed key exists, its value is copied under the suffixed
        // key and the old key is deleted. After that the old form is ignored.
        if (!HasKeyWithAppIDAndFBIDPrefix(key) && HasKeyWithoutPrefix(key))
        {
            string retVal = PlayerPrefs.GetString(key);
            SetString(key, retVal);
            DeleteKeyWithoutPrefix(key);
            return retVal;
        }
        key += appIDandFBIDPrefix;
        return PlayerPrefs.GetString(key);
    }

    /// <summary>
    /// Sets the player preference int
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <param name="val">Value for this playerpref</param>
    public static void SetInt(string key, int val)
    {
        key += appIDandFBIDPrefix;
        PlayerPrefs.SetInt(key, val);
    }

    /// <summary>
    /// Gets the player preference int
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <returns>Integer value for the given key</returns>
    public static int GetInt(string key)
    {
        if (!HasKeyWithAppIDAndFBIDPrefix(key) && HasKeyWithoutPrefix(key))
        {
            int retVal = PlayerPrefs.GetInt(key);
            SetInt(key, retVal);
            DeleteKeyWithoutPrefix(key);
            return retVal;
        }
        key += appIDandFBIDPrefix;
        return PlayerPrefs.GetInt(key);
    }

    /// <summary>
    /// Sets the player preference bool
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <param name="booleanValue">Bool value for this playerpref</param>
    public static void SetBool(string key, bool booleanValue)
    {
        // PlayerPrefs has no bool type. GetBool treats any stored int other than 1 as false.
        key += appIDandFBIDPrefix;
        // A little magic to save booleans in unity
        PlayerPrefs.SetInt(key, booleanValue ? 1 : 0);
    }

    /// <summary>
    /// Gets the player preference bool
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <returns>Boolean value for the given key</returns>
    public static Boolean GetBool(string key)
    {
        if (!HasKeyWithAppIDAndFBIDPrefix(key) && HasKeyWithoutPrefix(key))
        {
            bool retVal = (PlayerPrefs.GetInt(key) == 1) ? true : false;
            SetBool(key, retVal);
            DeleteKeyWithoutPrefix(key);
            return retVal;
        }
        key += appIDandFBIDPrefix;
        return (PlayerPrefs.GetInt(key) == 1) ? true : false;
    }

    /// <summary>
    /// Sets the player preference long
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <param name="val">Value for this playerpref</param>
    public static void SetLong(string key, long val)
    {
        // PlayerPrefs has no long type, so the value is kept as decimal text.
        key += appIDandFBIDPrefix;
        PlayerPrefs.SetString(key, val.ToString());
    }

    /// <summary>
    /// Gets the player preference long
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <returns>Long value for the given key</returns>
    public static long GetLong(string key)
    {
        // During migration an unparsable old value is replaced by 0 and the old key is still
        // deleted.
        if (!HasKeyWithAppIDAndFBIDPrefix(key) && HasKeyWithoutPrefix(key))
        {
            long longVal = 0;
            string strVal = PlayerPrefs.GetString(key);
            long testLong;
            bool canConvert = long.TryParse(strVal, out testLong);
            if (canConvert)
            {
                longVal = Convert.ToInt64(PlayerPrefs.GetString(key));
            }
            SetLong(key, longVal);
            DeleteKeyWithoutPrefix(key);
            return longVal;
        }
        key += appIDandFBIDPrefix;
        string strVall = PlayerPrefs.GetString(key);
        long testLongg;
        bool canConvertt = long.TryParse(strVall, out testLongg);
        // A missing key reads as empty text, so it, like any unparsable text, yields 0.
        if (canConvertt)
        {
            return Convert.ToInt64(PlayerPrefs.GetString(key));
        }
        return 0;
    }

    /// <summary>
    /// Sets the player preference float
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <param name="val">Value for this playerpref</param>
    public static void SetFloat(string key, float val)
    {
        key += appIDandFBIDPrefix;
        PlayerPrefs.SetFloat(key, val);
    }

    /// <summary>
    /// Gets the player preference float
    /// </summary>
    /// <param name="key">Key string for playerpref</param>
    /// <returns>Float value for the given key</returns>
    public static float GetFloat(string key)
    {
        if (!HasKeyWithAppIDAndFBIDPrefix(key) && HasKeyWithoutPrefix(key))
        {
            float retVal = 0.0f;
            retVal = PlayerPrefs.GetFloat(key);
            SetFloat(key, retVal);
            DeleteKeyWithoutPrefix(key);
            return retVal;
        }
        key += appIDandFBIDPrefix;
        return PlayerPrefs.GetFloat(key);
    }


    /// <summary>
    /// Used to check if a key exists in player prefs. Properly checks if there are older versions of this key.
    /// </summary>
    /// <param name="key">Key string to be checked</param>
    /// <returns>True if key exists</returns>
    public static bool HasKey(string key)
    {
        // True when either the suffixed or the old unsuffixed key exists, so it can report a key
        // that a getter has not migrated yet.
        string newKey = (key + appIDandFBIDPrefix);
        if (PlayerPrefs.HasKey(newKey) || HasKeyWithoutPrefix(key))
        {
            return true;
        }
        return false;
    }

    private static bool HasKeyWithoutPrefix(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    private static bool HasKeyWithAppIDAndFBIDPrefix(string key)
    {
        key += appIDandFBIDPrefix;
        return PlayerPrefs.HasKey(key);
    }

    private static void DeleteKeyWithoutPrefix(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Just calls the Unity SAVE method. Use when you need to make sure things are saved to disk but don't want to mess
    /// with them (logging out or in)
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
