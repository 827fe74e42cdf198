/*
 * Synchronises a set of player preference keys with a server script through
 * PlayerPreferencesWriter. loadPlayerPrefsFromDB sends the get_and_set command and applies each
 * returned key/value/type entry locally, stopping at the first entry that fails. Balance, score
 * and level entries overwrite the local value only when the server's value is larger.
 * savePlayerPrefsToDB serialises every known key that exists locally into a JSON list of entries
 * and sends it with the set command. The known keys are the static table plus one unlock key per
 * machine asset bundle.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayerPreferencesSyncer {
    /// <summary>
    /// Value of the command field for the load request; SET_COMMAND is used for the upload.
    /// </summary>
    static readonly string SYNCER_COMMAND = "get_and_set";
    static readonly string SET_COMMAND = "set";

    /// <summary>
    /// These numbers travel in each entry's type field, and incoming type strings are cast straight
    /// to this enum, so the numbering must stay fixed.
    /// </summary>
    private enum PlayerPreferenceType {STRING = 0, INT = 1, LONG = 2, FLOAT = 3, BOOL = 4};
    /// <summary>
    /// Only these keys, plus the per-bundle keys from getSyncerDictionary, are uploaded. Loading,
    /// however, writes whatever keys the server sends.
    /// </summary>
    static Dictionary<string, PlayerPreferenceType> playerPreferenceDict = new Dictionary<string, PlayerPreferenceType>() {
        {MelriRia.GameData.BALANCE_ENTRY_TAG, PlayerPreferenceType.LONG},
        {MelriRia.GameData.SCORE_ENTRY_TAG, PlayerPreferenceType.LONG},
        {MelriRia.GameData.LEVEL_ENTRY_TAG, PlayerPreferenceType.INT},
        {MelriRia.GameData.NEXT_COLLECT_ENTRY_TAG, PlayerPreferenceType.STRING},
        {MelriRia.GameData.DEVICE_ID_ENTRY_TAG, PlayerPreferenceType.STRING},
        {MelriRia.GameData.SEEN_BONUS_ENTRY_TAG, PlayerPreferenceType.INT},
        {MelriRia.GameData.LAST_BET_ENTRY_TAG, PlayerPreferenceType.INT},
        {MelriRia.GameData.EVENT_COUNTER_ENTRY_TAG, PlayerPreferenceType.LONG},
        {MelriRia.FacebookData.FACEBOOK_DATA_PREFIX + MelriRia.FacebookData.REFERRAL_LINK_TAG, PlayerPreferenceType.STRING},
        {MelriRia.FacebookData.FACEBOOK_DATA_PREFIX + MelriRia.FacebookData.REFERRAL_GIFT_TAG, PlayerPreferenceType.INT},
        {"FBID", PlayerPreferenceType.STRING},
        {PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY, PlayerPreferenceType.BOOL},
        {SettingsData.MUTE_SETTING_TAG, PlayerPreferenceType.INT},
        {MelriRia.SymbolSideBarSideExperienceDisplayer.DID_SEE_SIDE_BAR_INSTRUCTIONS, PlayerPreferenceType.STRING}
    }; // A depiction of the type of values for each key. Accepted types are in the number order of the ENUM at the fron of to the file

    public static void loadPlayerPrefsFromDB(MelriRia.IPlayer player, System.Action onSuccess, System.Action onFailiure) {
        ServerRequest www = MelriRia.Reporter.getStandardServerRequest(player);
        www.addField("command", SYNCER_COMMAND);
        www.addField("event_counter", player.getEventCounter().ToString());
        // Success needs a non-null JSON body in which every entry syncs. A request error and a
        // failed sync both call onFailiure, and either callback may be null.
        www.sendRequest(MelriRia.ServerInfo.PLAYER_PREFS_SYNCER_SCRIPT, (ServerResponse response)=>{
            MelriRia.LogManager.instance.Log("GET AND SET RESPONSE: " + response.text);
            bool success = false;
            JSONObject json = new JSONObject(response.text);
            if (!json.IsNull) {
                success = syncDataFromJSON(json);
            }
            if (success) {
                // The analytics event is reported only on a fully successful restore.
                MelriRia.AnalyticsManager.sharedManager().reportEventWithStandardParameters("playerprefs_restored");
                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                if (onFailiure != null) {
                    onFailiure();
                }
            }
        }, 
        (ServerResponse failedResponse) => {
            if (onFailiure != null) {
                onFailiure();
            }
        });
    }

    private static bool syncDataFromJSON(JSONObject json) {
        // Returns false at the first bad entry, so earlier entries stay applied and later ones are
        // skipped. An empty list counts as success.
        foreach(JSONObject jsonValuePair in json.list) {
            if(!syncValue(jsonValuePair)) {
                return false;
            }
        }
        return true;
    }

    private static bool syncValue(JSONObject pairJSON) {
        bool success = false;
        // Key, value and type must all be JSON strings, or the entry fails. The type text then
        // goes through int.Parse, which throws on non-numeric text rather than returning false.
        if(pairJSON.hasFieldOfType(PlayerPreferncesEntry.KEY_JSON_KEY, JSONObject.Type.STRING) &&
           pairJSON.hasFieldOfType(PlayerPreferncesEntry.VALUE_JSON_KEY, JSONObject.Type.STRING) && 
           pairJSON.hasFieldOfType(PlayerPreferncesEntry.TYPE_JSON_KEY, JSONObject.Type.STRING)) {
            string key = pairJSON.GetField(PlayerPreferncesEntry.KEY_JSON_KEY).str;
            string value = pairJSON.GetField(PlayerPreferncesEntry.VALUE_JSON_KEY).str;
            PlayerPreferenceType type = (PlayerPreferenceType)int.Parse(pairJSON.GetField(PlayerPreferncesEntry.TYPE_JSON_KEY).str);
            // Score goes through the balance routine too, so both are treated as LONG values that
            // server data can only raise.
            if(key.Equals(MelriRia.GameData.BALANCE_ENTRY_TAG)) {
                success = syncBalanceEntryForKeyPair(key, value, type);
            } else if (key.Equals(MelriRia.GameData.SCORE_ENTRY_TAG)) {
                success = syncBalanceEntryForKeyPair(key, value, type);
            } else if (key.Equals(MelriRia.GameData.LEVEL_ENTRY_TAG)) {
                success = syncLevelForKeyPair(key, value, type);
            }  else {
                success = syncValueForKeyPair(key, value, type);
            }
        }
        return success;
    }

    /// <summary>
    /// Accepts only a LONG type with parsable text, then writes only if the server value is larger.
    /// With local 500 and server 300, 500 is kept and the result is still success. With local 300
    /// and server 500, 500 is written. A missing local value reads as 0.
    /// </summary>
    private static bool syncBalanceEntryForKeyPair(string key, string value, PlayerPreferenceType type) {
        long longValue;
        bool success = false;
        if(type == PlayerPreferenceType.LONG && long.TryParse(value, out longValue)) {
            long localValue = PlayerPreferencesWriter.GetLong(key);       
            success = true;
            if(localValue < longValue) {
                success = syncValueForKeyPair(key, value, type);
            }
        }
        return success;
    }

    /// <summary>
    /// Same rule as the balance routine for INT values, so a lower server level never replaces a
    /// higher local one.
    /// </summary>
    private static bool syncLevelForKeyPair(string key, string value, PlayerPreferenceType type) {
        int intValue;
        bool success = false;
        if(type == PlayerPreferenceType.INT && int.TryParse(value, out intValue)) {
            int localValue = PlayerPreferencesWriter.GetInt(key);
            success = true;
            if(localValue < intValue) {
                success = syncValueForKeyPair(key, value, type);
            }
        }
        return success;
    }

    /// <summary>
    /// Writes with the setter matching the declared type. A type number outside the enum matches no
    /// case and still returns true without writing.
    /// </summary>
    private static bool syncValueForKeyPair(string key, string value, PlayerPreferenceType type) {
        switch(type) {
            case PlayerPreferenceType.STRING:
                PlayerPreferencesWriter.SetString(key, value);
            break;
            case PlayerPreferenceType.INT:
                int intValue;
                if(int.TryParse(value, out intValue)) {
                    PlayerPreferencesWriter.SetInt(key, intValue);
                } else {
                    return false;
                }
            break;
            case PlayerPreferenceType.LONG:
                long longValue;
                if(long.TryParse(value, out longValue)) {
                    PlayerPreferencesWriter.SetLong(key, longValue);
                } else {
                    return false;
                }
            break;
            case PlayerPreferenceType.FLOAT:
                float floatValue;
                if(float.TryParse(value, out floatValue)) {
                    PlayerPreferencesWriter.SetFloat(key, floatValue);
                } else {
                    return false;
                }
            break;
            case PlayerPreferenceType.BOOL:
                bool boolValue;
                // bool.TryParse accepts the True/False text that bool.ToString produces in
                // getJSONForDB.
                if(bool.TryParse(value, out boolValue)) {
                    PlayerPreferencesWriter.SetBool(key, boolValue);
                } else {
                    return false;
                }
            break;
        }
        return true;
    }

    public static void savePlayerPrefsToDB(MelriRia.IPlayer player) {
        string json = getJSONForDB();
        ServerRequest www = MelriRia.Reporter.getStandardServerRequest(player);
        // The serialised entry list goes in the action field.
        www.addField("action", json);
        www.addField("command", SET_COMMAND);
        www.addField("event_counter", player.getEventCounter().ToString());
        // No response callbacks are passed, so the upload's outcome is not reported to the caller.
        www.sendRequest(MelriRia.ServerInfo.PLAYER_PREFS_SYNCER_SCRIPT);
    }

    private static string getJSONForDB() {
        JSONObject fullJSON = new JSONObject();
        Dictionary<string, PlayerPreferenceType> syncerDictionary = getSyncerDictionary();
        foreach(string key in syncerDictionary.Keys) {
            // HasKey also matches an unprefixed legacy key, and the typed getters below move such
            // a key to its prefixed form as they read it.
            if(PlayerPreferencesWriter.HasKey(key)) {
                switch(syncerDictionary[key]) {
                    case PlayerPreferenceType.STRING:
                        fullJSON.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetString(key), (int)PlayerPreferenceType.STRING).toJSONObject());
                        break;
                    case PlayerPreferenceType.INT:
                        fullJSON.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetInt(key).ToString(), (int)PlayerPreferenceType.INT).toJSONObject());
                        break;
                    case PlayerPreferenceType.LONG:
                        fullJSON.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetLong(key).ToString(), (int)PlayerPreferenceType.LONG).toJSONObject());
                        break;
                    case PlayerPreferenceType.FLOAT:
                        fullJSON.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetFloat(key).ToString(), (int)PlayerPreferenceType.FLOAT).toJSONObject());
                        break;
                    case PlayerPreferenceType.BOOL:
                        fullJSON.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetBool(key).ToString(), (int)PlayerPreferenceType.BOOL).toJSONObject());
                        break;
                    default:
                    break;
                }
            }
        }
        return fullJSON.ToString();
    }

    private static Dictionary<string, PlayerPreferenceType> getSyncerDictionary() {
        // Copies the static table so the per-bundle keys are added fresh on each call without
        // growing playerPreferenceDict. Dictionary.Add throws if a generated key is already
        // present.
        Dictionary<string, PlayerPreferenceType> retVal = new Dictionary<string, PlayerPreferenceType>(playerPreferenceDict);
        foreach(MelriRia.AssetBundleConfiguration config in MelriRia.GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS) {
            if(config.assetBundleType == MelriRia.AssetBundleType.Machine) {
                retVal.Add(MelriRia.Lobby.STAGE_UNLOCKED_STRING + config.name, PlayerPreferenceType.STRING);   
            }
        }
        return retVal;
    }
}
