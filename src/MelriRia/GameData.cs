/*
 * Holds the player's saved game state as public fields plus a balance property, and moves it to
 * and from player preferences. The constructor seeds the balance and three tier jackpots from
 * GameConfig.data, then load overwrites each field whose key exists and leaves the seeded or field
 * defaults for the rest. save writes most fields and ends with one Save call; other classes change
 * fields and then call save to persist them. Dates travel as strings of DateTime.ToBinary, so
 * their kind survives the round trip.
 */
using System;
using UnityEngine;
namespace MelriRia
{
    public class GameData
    {
        /// <summary>
        /// Tags are the preference keys; save and load must use the same tag for a field to
        /// round-trip.
        /// </summary>
        public static readonly string BALANCE_ENTRY_TAG = "balance"; //virtual currency balance
        public static readonly string SCORE_ENTRY_TAG = "score";
        public static readonly string LEVEL_ENTRY_TAG = "level";
        public static readonly string LAST_BET_ENTRY_TAG = "lastBet";
        public static readonly string JACKPOT_ENTRY_TAG = "jackpot";
        public static readonly string BRONZE_JACKPOT_ENTRY_TAG = "bronzeJackpot";
        public static readonly string SILVER_JACKPOT_ENTRY_TAG = "silverJackpot";
        public static readonly string GOLD_JACKPOT_ENTRY_TAG = "goldJackpot";
        public static readonly string NEXT_COLLECT_ENTRY_TAG = "nextCollect";
        public static readonly string LAST_PLAYED_DATE_ENTRY_TAG = "lastPlayedDate";
        public static readonly string CONCURRENT_DAYS_PLAYED_ENTRY_TAG = "concurrentDaysPlayed";
        public static readonly string DEVICE_ID_ENTRY_TAG = "deviceId";
        public static readonly string SEEN_BONUS_ENTRY_TAG = "hasSeenBonus";
        public static readonly string EVENT_COUNTER_ENTRY_TAG = "eventCounter";
        public static readonly string LAST_PLAYED_APP_VERSION = "last_app_version";
        public static readonly string LAST_NOTIFICATION_STATE_TAG = "last_notification_state";
        public static readonly int INITIAL_LEVEL = 1;
        public static readonly int INITIAL_SCORE = 0;
        /// <summary>
        /// Used when no stored jackpot exists.
        /// </summary>
        public const long INITIAL_DEFAULT_JACKPOT = 1000000;

        private long _balance;
        public long jackpot = INITIAL_DEFAULT_JACKPOT;
		public long bronzeJackpot;
		public long silverJackpot;
		public long goldJackpot;
        public int level = INITIAL_LEVEL;
        public long score = INITIAL_SCORE;
        /// <summary>
        /// Both dates start at construction time on the local clock until load replaces them.
        /// </summary>
        public DateTime nextCollectDate = DateTime.Now;
        public DateTime lastPlayedDate = DateTime.Now;
        public int concurrentDaysPlayed = 0;
        /// <summary>
        /// Null until load reads or creates it.
        /// </summary>
        public string deviceId;
        public bool hasSeenBonus = false;
        public long eventsCounter = 0;
        public int lastBet = 0;
        /// <summary>
        /// Used only until load reads or stores a version.
        /// </summary>
        public string lastPlayedAppVersion = "0.0.0";
        public bool isNotificationOn = true;
        /// <summary>
        /// Negative assignments clamp to zero, so subtracting 300 from a balance of 200 leaves 0,
        /// not -100.
        /// </summary>
        public long balance
        {
            get { return _balance; }
            set
            {
                _balance = value;
                if (_balance < 0)
                {
                    _balance = 0;
                }
            }
        }

        /// <summary>
        /// Starting values only: Player calls load right after construction to replace them with
        /// stored values.
        /// </summary>
        public GameData()
        {
            _balance = GameConfig.data.STARTING_BALANCE;
			setStartingProgressiveJackpot();
        }

        public void save()
        {
            PlayerPreferencesWriter.SetLong(BALANCE_ENTRY_TAG, balance);
            PlayerPreferencesWriter.SetLong(SCORE_ENTRY_TAG, score);
            PlayerPreferencesWriter.SetInt(LEVEL_ENTRY_TAG, level);

            // ToBinary packs ticks and kind into a long, which is stored as decimal text and
            // parsed back in load with Convert.ToInt64.
            PlayerPreferencesWriter.SetString(NEXT_COLLECT_ENTRY_TAG, nextCollectDate.ToBinary().ToString());
            PlayerPreferencesWriter.SetString(LAST_PLAYED_DATE_ENTRY_TAG, lastPlayedDate.ToBinary().ToString());
            PlayerPreferencesWriter.SetInt(CONCURRENT_DAYS_PLAYED_ENTRY_TAG, concurrentDaysPlayed);
            PlayerPreferencesWriter.SetString(DEVICE_ID_ENTRY_TAG, deviceId);
            PlayerPreferencesWriter.SetInt(SEEN_BONUS_ENTRY_TAG, hasSeenBonus ? 1 : 0);
            PlayerPreferencesWriter.SetInt(LAST_BET_ENTRY_TAG, lastBet);
            PlayerPreferencesWriter.SetLong(EVENT_COUNTER_ENTRY_TAG, eventsCounter);
            // Stores the running app version from GameConfig, not the lastPlayedAppVersion field.
            PlayerPreferencesWriter.SetString(LAST_PLAYED_APP_VERSION, GameConfig.data.APP_VERSION);
            PlayerPreferencesWriter.SetBool(LAST_NOTIFICATION_STATE_TAG, isNotificationOn);
			PlayerPreferencesWriter.SetLong(BRONZE_JACKPOT_ENTRY_TAG,bronzeJackpot);
			PlayerPreferencesWriter.SetLong(SILVER_JACKPOT_ENTRY_TAG,silverJackpot);
			PlayerPreferencesWriter.SetLong(GOLD_JACKPOT_ENTRY_TAG,goldJackpot);
            PlayerPreferencesWriter.Save();
        }

        /// <summary>
        /// Checks storage, not in-memory fields, so it reports only keys already written.
        /// </summary>
        public bool hasKey(string key)
        {
            return PlayerPreferencesWriter.HasKey(key);
        }

        public void load()
        {
            // Each block keeps the current field value when its key is missing.
            if (PlayerPreferencesWriter.HasKey(BALANCE_ENTRY_TAG))
            {
                // Goes through the balance setter, so a stored negative value loads as 0.
                balance = PlayerPreferencesWriter.GetLong(BALANCE_ENTRY_TAG);
            }

            if (PlayerPreferencesWriter.HasKey(JACKPOT_ENTRY_TAG))
            {
                jackpot = PlayerPreferencesWriter.GetLong(JACKPOT_ENTRY_TAG);
            }
			// Tier jackpots load only when stored; otherwise the configured starting values from
			// the constructor remain.
			if(PlayerPreferencesWriter.HasKey(BRONZE_JACKPOT_ENTRY_TAG))
			{
				bronzeJackpot = PlayerPreferencesWriter.GetLong(BRONZE_JACKPOT_ENTRY_TAG);
			}
			if(PlayerPreferencesWriter.HasKey(SILVER_JACKPOT_ENTRY_TAG))
			{
				silverJackpot = PlayerPreferencesWriter.GetLong(SILVER_JACKPOT_ENTRY_TAG);
			}
			if(PlayerPreferencesWriter.HasKey(GOLD_JACKPOT_ENTRY_TAG))
			{
				goldJackpot	= PlayerPreferencesWriter.GetLong(GOLD_JACKPOT_ENTRY_TAG);
			}

            if (PlayerPreferencesWriter.HasKey(SCORE_ENTRY_TAG))
            {
                score = PlayerPreferencesWriter.GetLong(SCORE_ENTRY_TAG);
            }

            if (PlayerPreferencesWriter.HasKey(LEVEL_ENTRY_TAG))
            {
                level = PlayerPreferencesWriter.GetInt(LEVEL_ENTRY_TAG);
            }

            if (PlayerPreferencesWriter.HasKey(LAST_BET_ENTRY_TAG))
            {
                lastBet = PlayerPreferencesWriter.GetInt(LAST_BET_ENTRY_TAG);
            }

            if (PlayerPreferencesWriter.HasKey(NEXT_COLLECT_ENTRY_TAG))
            {
                // Convert.ToInt64 throws FormatException if the stored text is not a decimal
                // integer.
                long temp = Convert.ToInt64(PlayerPreferencesWriter.GetString(NEXT_COLLECT_ENTRY_TAG));
                nextCollectDate = DateTime.FromBinary(temp);
            }

            if (PlayerPreferencesWriter.HasKey(LAST_PLAYED_DATE_ENTRY_TAG))
            {
                long temp = Convert.ToInt64(PlayerPreferencesWriter.GetString(LAST_PLAYED_DATE_ENTRY_TAG));
                lastPlayedDate = DateTime.FromBinary(temp);
            }

            if (PlayerPreferencesWriter.HasKey(CONCURRENT_DAYS_PLAYED_ENTRY_TAG))
            {
                concurrentDaysPlayed = PlayerPreferencesWriter.GetInt(CONCURRENT_DAYS_PLAYED_ENTRY_TAG);
            }

            if (PlayerPreferencesWriter.HasKey(SEEN_BONUS_ENTRY_TAG))
            {
                // Any nonzero stored int counts as seen.
                hasSeenBonus = PlayerPreferencesWriter.GetInt(SEEN_BONUS_ENTRY_TAG) == 0 ? false : true;
            }

            if (PlayerPreferencesWriter.HasKey(EVENT_COUNTER_ENTRY_TAG))
            {
                eventsCounter = PlayerPreferencesWriter.GetLong(EVENT_COUNTER_ENTRY_TAG);
            }
            else
            {
                // A missing counter is set to its current value, with no Save call in this branch.
                PlayerPreferencesWriter.SetLong(EVENT_COUNTER_ENTRY_TAG, eventsCounter);
            }

            if (PlayerPreferencesWriter.HasKey(DEVICE_ID_ENTRY_TAG))
            {
                deviceId = PlayerPreferencesWriter.GetString(DEVICE_ID_ENTRY_TAG);
            }
            else
            {
                // A first load without a stored id creates a random GUID and saves it, so the id
                // stays the same on later runs.
                deviceId = Guid.NewGuid().ToString();
                PlayerPreferencesWriter.SetString(DEVICE_ID_ENTRY_TAG, deviceId);
                PlayerPreferencesWriter.Save();
            }

            if (PlayerPreferencesWriter.HasKey(LAST_PLAYED_APP_VERSION))
            {
                lastPlayedAppVersion = PlayerPreferencesWriter.GetString(LAST_PLAYED_APP_VERSION);
            }
            else
            {
                // On first load the running app version is stored and read back, so
                // lastPlayedAppVersion equals the current version.
                PlayerPreferencesWriter.SetString(LAST_PLAYED_APP_VERSION, GameConfig.data.APP_VERSION);
                lastPlayedAppVersion = PlayerPreferencesWriter.GetString(LAST_PLAYED_APP_VERSION);
                PlayerPreferencesWriter.Save();
            }

            if (PlayerPreferencesWriter.HasKey(LAST_NOTIFICATION_STATE_TAG))
            {
                isNotificationOn = PlayerPreferencesWriter.GetBool(LAST_NOTIFICATION_STATE_TAG);
            }
            else
            {
                // On first load the current value, true unless changed before load, is stored so
                // later loads find the key.
                PlayerPreferencesWriter.SetBool(LAST_NOTIFICATION_STATE_TAG, isNotificationOn);
                PlayerPreferencesWriter.Save();
            }

            LogManager.sharedManager.Log("Set Device ID to " + deviceId + " kolbe ");
        }

		/// <summary>
		/// Reads the configured tiers. A BRONZE, SILVER or GOLD entry sets that tier's jackpot to
		/// its initialJackpot, a later entry of the same tier replaces an earlier one, and other
		/// types are skipped.
		/// </summary>
		private void setStartingProgressiveJackpot ()
		{
			foreach (var jackpot in GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.progressiveJackpots) {
				switch (jackpot.jackpotType) {
					case eJackpotType.BRONZE:
						bronzeJackpot = jackpot.initialJackpot;
						break;
					case eJackpotType.SILVER:
						silverJackpot = jackpot.initialJackpot;
						break;
					case eJackpotType.GOLD:
						goldJackpot = jackpot.initialJackpot;
						break;
					default:
						break;
				}
			}
		}
    }
}
