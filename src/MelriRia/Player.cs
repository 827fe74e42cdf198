/*
 * Gives the game one player object over GameData and FacebookData. The constructor creates and
 * loads both, getters read their fields, and each setter or adder changes a field and then saves
 * all of GameData at once. Facebook values persist through FacebookData's own property setters.
 * Only addBalance raises onBalanceChanged, after the save.
 */
using System;

namespace MelriRia
{
    public class Player : IFacebookData, IPlayer
    {
        GameData _data;

        private FacebookData _fbData;
        private event Action _balanceChanged;
        public Player()
        {
            _data = new GameData();
            _data.load();

            _fbData = new FacebookData();

            _fbData.Load();
        }

		/// <summary>
		/// Each tier setter saves the whole GameData, not just this jackpot.
		/// </summary>
		public long BronzeJackpot
		{
			get { return _data.bronzeJackpot; }
			set { 
				_data.bronzeJackpot = value;
				_data.save ();
			}
		}
		
		public long SilverJackpot
		{
			get { return _data.silverJackpot; }
			set { 
				_data.silverJackpot = value;
				_data.save ();
			}
		}
		
		public long GoldJackpot
		{
			get { return _data.goldJackpot; }
			set { 
				_data.goldJackpot = value;
				_data.save ();
			}
		}

        /// <summary>
        /// Forwards subscriptions to the private event, so outside code can subscribe but not raise
        /// it.
        /// </summary>
        public event Action onBalanceChanged
        {
            add { _balanceChanged += value; }
            remove { _balanceChanged -= value; } 
        }
        public void addBalance(long change)
        {
            // A negative change goes through GameData's clamp, so balance 200 with change -300
            // becomes 0; listeners fire even when the stored value did not move.
            _data.balance += change;
            _data.save();
            if (_balanceChanged != null)
            {
                _balanceChanged();
            }
        }

        public void addScore(long change)
        {
            _data.score += change;
            _data.save();
        }

        /// <summary>
        /// Inclusive: a bet equal to the whole balance is allowed.
        /// </summary>
        public bool canBet(int bet)
        {
            if (bet <= _data.balance)
            {
                return true;
            }
            return false;
        }

        public DateTime getNextCollectDate()
        {
            return _data.nextCollectDate;
        }

        public DateTime getLastPlayedDate()
        {
            return _data.lastPlayedDate;
        }

        public int getConcurrentDaysPlayed()
        {
            return _data.concurrentDaysPlayed;
        }

        /// <summary>
        /// Checks storage directly rather than GameData fields, and is true only when all three
        /// tier keys were saved.
        /// </summary>
        public bool hasProgressiveJackpotBeenSet ()
        {
            if(PlayerPreferencesWriter.HasKey(GameData.BRONZE_JACKPOT_ENTRY_TAG) && PlayerPreferencesWriter.HasKey(GameData.SILVER_JACKPOT_ENTRY_TAG) && PlayerPreferencesWriter.HasKey(GameData.GOLD_JACKPOT_ENTRY_TAG))
			{ 
				return true;
			}

            return false;
        }

        /// <summary>
        /// True once the plain jackpot key exists in storage.
        /// </summary>
        public bool hasJackpotSet()
        {
            return _data.hasKey(GameData.JACKPOT_ENTRY_TAG);
        }

        public void setNextCollectDate(DateTime nextCollectDate)
        {
            _data.nextCollectDate = nextCollectDate;
            _data.save();
        }

        public void setLastPlayedDate(DateTime lastPlayedDate)
        {
            _data.lastPlayedDate = lastPlayedDate;
            _data.save();
        }

        public void setConcurrentDaysPlayed(int concurrentDaysPlayed)
        {
            _data.concurrentDaysPlayed = concurrentDaysPlayed;
            _data.save();
        }

        public long getBalance()
        {
            return _data.balance;
        }

        public int getLevel()
        {
            return _data.level;
        }

        public void addLevel(int levels)
        {
            _data.level += levels;
            _data.save();
        }

        /// <summary>
        /// Stores an index, not a bet amount, under the lastBet key.
        /// </summary>
        public int getLastBetIndex()
        {
            return _data.lastBet;
        }

        public void setLastBetIndex(int lastBetIndex)
        {
            _data.lastBet = lastBetIndex;
            _data.save();
        }
        public long getScore()
        {
            return _data.score;
        }

        public long Jackpot
        {
            get { return _data.jackpot; }
        }

        public bool hasSeenBonus()
        {
            return _data.hasSeenBonus;
        }

        public void setHasSeenBonus(bool hasSeenBonus)
        {
            _data.hasSeenBonus = hasSeenBonus;
            _data.save();
        }

        /// <summary>
        /// Levels up once per call when the score reaches the needed value, resetting the score to
        /// 0 so any excess is dropped. For example, needed 500 and score 620 gives one more level
        /// and score 0. The score reset is persisted by the save inside addLevel.
        /// </summary>
        public void levelUp()
        {
            double neddedScore = LevelComponent.getLevelUpNeededScore(getLevel());
            if (neddedScore <= getScore())
            {
                _data.score = 0;
                this.addLevel(1);
            }
        }

        public string getDeviceId()
        {
            return _data.deviceId;
        }

        /// <summary>
        /// Set through FacebookData's property, which saves on its own.
        /// </summary>
        public void setFacebookID(string fbid)
        {
            _fbData.fbid = fbid;
        }

        public string getFacebookID()
        {
            return _fbData.fbid;
        }

        public bool didConnectToFB()
        {
            return _fbData.didConnectToFB;
        }

        public void setDidConnectToFB(bool didConnectToFB)
        {
            _fbData.didConnectToFB = didConnectToFB;
        }

        /// <summary>
        /// Re-reads both stores; fields whose keys are missing keep their current values.
        /// </summary>
        public void load()
        {
            _data.load();
            _fbData.Load();
        }

        /// <summary>
        /// Saved after every increment.
        /// </summary>
        public void increaseEventCounter()
        {
            _data.eventsCounter++;
            _data.save();
        }

        public long getEventCounter()
        {
            return _data.eventsCounter;
        }

        public string getLastPlayedVersion()
        {
            return _data.lastPlayedAppVersion;
        }

        /// <summary>
        /// Marks the current version as seen by storing GameConfig's app version, so
        /// getLastPlayedVersion then matches it.
        /// </summary>
        public void hasSeenWhatsNew()
        {
            _data.lastPlayedAppVersion = GameConfig.data.APP_VERSION;
            _data.save();
        }

        public void setNotificationState(bool notificationState)
        {
            _data.isNotificationOn = notificationState;
            _data.save();
        }

        public bool getNotificationState()
        {
            return _data.isNotificationOn;
        }
    }
}
