/*
 * Tracks the countdown to the next collect. A coroutine started in Start calls updateCollect once
 * a second, and each call reports through onCollectChange either "COLLECT" with true, or the
 * remaining time as HH:mm:ss with false. setNextCollectDate stores a new target date and reports
 * at once. makeNextCollectDate builds a target from now plus the interval, which comes from
 * GameConfig when that value is positive.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MelriRia
{
    public class CollectComponent : MonoBehaviour
    {

        const int CASH_COLLECT_BASE = 500;
        const int CASH_COLLECT_BONUS_I = 20;
        /// <summary>
        /// Interval in hours, used when GameConfig.data.collectHoursDuration is zero or negative.
        /// </summary>
        const float DEFAULT_COLLECT_INTERVAL = 3; //Hours

        public delegate void CollectChange(string newLabel, bool canCollect);
        public CollectChange onCollectChange;
        DateTime nextCollectDate;




        void Start()
        {
            StartCoroutine("collectTick");
        }

        IEnumerator collectTick()
        {
            while (true)
            {
                updateCollect();
                yield return new WaitForSeconds(1);
            }
        }

        void updateCollect()
        {
            TimeSpan ts = nextCollectDate.Subtract(DateTime.Now);

            if ( canCollect() )
                ts = new TimeSpan( 0 );

            string timeString;
            bool canColect = false;

            if ( ts.TotalSeconds == 0 )
            {
                timeString = "COLLECT";
                canColect = true;
            }
            else
            {
                // The remaining time is formatted as a time of day, so 1 h 5 min 3 s shows as
                // "01:05:03".
                DateTime dt1 = new DateTime( ts.Ticks );
                timeString = dt1.ToString( "HH:mm:ss" );
            }

            // onCollectChange is invoked without a null check, so it must be assigned before
            // Start's first tick.
            onCollectChange( timeString, canColect );
        }

        public void initiateUpdate()
        {
            updateCollect();
        }

        float getCollectInterval()
        {
            if ( GameConfig.data.collectHoursDuration > 0 )
                return GameConfig.data.collectHoursDuration;

            return DEFAULT_COLLECT_INTERVAL;
        }

        public float getInitialBonusHoursInterval()
        {
            return getCollectInterval();
        }

        public DateTime makeNextCollectDate()
        {
            DateTime a = DateTime.Now;
            // The interval is converted to whole minutes: 3 hours adds 180 minutes, and 1.25 hours
            // adds 75.
            return a.AddMinutes((int)Math.Round( (double)( getCollectInterval() * 60 ) ) );
        }

        public bool canCollect()
        {
            TimeSpan ts = nextCollectDate.Subtract( DateTime.Now );
            // True when the date has passed, or when more time remains than one interval; for
            // example, with a 3-hour interval and 4 hours remaining, it returns true.
            if ( ts.Ticks <= 0 || getCollectInterval() < ts.TotalHours )
                return true;

            return false;
        }

        public void setNextCollectDate(DateTime nextCollect)
        {
            nextCollectDate = nextCollect;
            updateCollect();
        }


        void Update()
        {
        }

        public int getCollectBonus(int level)
        {
            // Level 1 gives 500, and level 5 gives 500 + 20 * 4 = 580.
            return CASH_COLLECT_BASE + ( CASH_COLLECT_BONUS_I ) * ( level - 1 );
        }
    }
}
