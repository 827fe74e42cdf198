using System;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// 
    /// this class is used to acquire and modify machine data, such as the jackpot
    /// 
    /// </summary>
    public class MachineData : IMachineData
    {
        public const long INITIAL_DEFAULT_JACKPOT = 1000000;	// when no jackpot was found in the player prefs, use this value
        public static readonly string JACKPOT_ENTRY_TAG = "_jackpot";

        private long mJackpot;
        private long m_lastUserDataUtcTimestamp;
        private long m_nextUserDataUtcTimestamp;
        private long m_userDataUtcNow;
        private string m_machineName;



        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="machineName">machine name. we'll use this name as part of the key when we look for the machine's jackpot value.
        /// if the jackpot wasn't found, it'll be set to the INITIAL_DEFAULT_JACKPOT value
        /// </param>
        public MachineData(string machineName)
        {
            m_machineName = machineName;
            // The default is assigned first so it remains the value whenever setup() finds no
            // stored entry for this machine.
            mJackpot = INITIAL_DEFAULT_JACKPOT;
            setup();
        }

        /// <summary>
        /// sets / return the machine jackpot value
        /// the value is stored in playerpref
        /// </summary>
        public long Jackpot
        {
            get
            {
                return mJackpot;
            }

            set
            {
                mJackpot = value;
                // Every assignment is written to player preferences and saved at once, so frequent
                // updates each trigger a save.
                updateJackpot();

            }
        }

        /// <summary>
        /// returns whether a jackpot value was stored for this machine in playerpref
        /// </summary>
        public bool hasJackpotBeenSet()
        {
            // This checks only the stored key; the in-memory default jackpot does not count as
            // set.
            return PlayerPreferencesWriter.HasKey(machineJackpotKey(JACKPOT_ENTRY_TAG));
        }
            
        /// <summary>
        /// updates the jackpot value
        /// </summary>
        private void updateJackpot()
        {
            PlayerPreferencesWriter.SetLong(machineJackpotKey(JACKPOT_ENTRY_TAG), mJackpot);
            PlayerPreferencesWriter.Save();
        }

        /// <summary>
        /// returns the jackpot key
        /// </summary>
        /// <param name="key">keys. generally will be the JACKPOT_ENTRY_TAG. use it only if you need to create another key using this function.</param>
        /// <returns>jackpot key</returns>
        private String machineJackpotKey(String key)
        {
            // JACKPOT_ENTRY_TAG already starts with an underscore, so machine "Reels" gives the
            // key "Reels__jackpot"; two machines with the same name share one stored jackpot.
            return (m_machineName + "_" + key);
        }

        /// <summary>
        /// Sets up the jackpot value
        /// </summary>
        private void setup()
        {
            // First try to get the jackpot from the playerpref.
            // Note that the jackpot in playerprefs per machine is a temporal value between jackpot requests from server so that in-game flash in jackpot will remain consistent between machines
            if (PlayerPreferencesWriter.HasKey(machineJackpotKey(JACKPOT_ENTRY_TAG)))
            {
                // A stored value replaces the default; with no entry nothing is written until
                // Jackpot is assigned.
                mJackpot = PlayerPreferencesWriter.GetLong(machineJackpotKey(JACKPOT_ENTRY_TAG));
            }


            LogManager.sharedManager.Log("jackpot value after updating was: " + m_machineName + " - -1");

        }

    }
}
