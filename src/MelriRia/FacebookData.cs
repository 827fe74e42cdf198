/*
 * Keeps the player's Facebook id and connection flag in memory and in player preferences, under
 * keys built as "facebook_data_" plus a tag, such as "facebook_data_fbid". Each setter writes its
 * value and saves at once. Load only replaces a field when its key exists, so a fresh install
 * keeps the constructor defaults of NOT_CONNECTED and false.
 */
namespace MelriRia
{
    public class FacebookData
    {
        public static readonly string NOT_CONNECTED_STRING = "NOT_CONNECTED";
        public static readonly string FACEBOOK_DATA_PREFIX = "facebook_data";
        public const string FACEBOOK_ID_ENTRY_TAG = "fbid";
        public const string FACEBOOK_DID_CONNECT_ENTRY_TAG = "did_connect";
        public const string REFERRAL_LINK_TAG = "_referral_link";
        public const string REFERRAL_GIFT_TAG = "_referral_gift";
        private string _fbid;
        private bool _didConnectToFB;

        public FacebookData()
        {
            _fbid = NOT_CONNECTED_STRING;
            _didConnectToFB = false;
        }

        public string fbid
        {
            get { return _fbid; }
            // Writing the same value again still rewrites and saves the preference.
            set
            {
                _fbid = value;
                PlayerPreferencesWriter.SetString(createFacebookLocalData(FACEBOOK_ID_ENTRY_TAG), _fbid);
                PlayerPreferencesWriter.Save();
            }
        }

        public bool didConnectToFB
        {
            get { return _didConnectToFB; }
            set
            {
                _didConnectToFB = value;
                var didConnectString = createFacebookLocalData(FACEBOOK_DID_CONNECT_ENTRY_TAG);
                // Stored as 1 or 0; Load reads any nonzero value as true.
                PlayerPreferencesWriter.SetInt(didConnectString, _didConnectToFB ? 1 : 0);
                PlayerPreferencesWriter.Save();
            }
        }

        public void Load()
        {
            if (PlayerPreferencesWriter.HasKey(createFacebookLocalData(FACEBOOK_ID_ENTRY_TAG)))
            {
                var fbidString = createFacebookLocalData(FACEBOOK_ID_ENTRY_TAG);
                _fbid = PlayerPreferencesWriter.GetString(fbidString);
            }
           
            if (PlayerPreferencesWriter.HasKey(createFacebookLocalData(FACEBOOK_DID_CONNECT_ENTRY_TAG)))
            {
                var didConnect = createFacebookLocalData(FACEBOOK_DID_CONNECT_ENTRY_TAG);
                _didConnectToFB = PlayerPreferencesWriter.GetInt(didConnect) != 0;
            }
        }

        /// <summary>
        /// Joins prefix and tag with an underscore, giving "facebook_data_did_connect" for the
        /// connection tag.
        /// </summary>
        private string createFacebookLocalData(string tag)
        {
            return string.Format("{0}_{1}", FACEBOOK_DATA_PREFIX, tag);
        }
    }
}
