/*
 * Grants an occasional coin reward sized from the bet. After each spin's wins are calculated, it
 * stores the total bet and draws a one-in-N chance from the odds object. When the reward is at
 * least 100, it marks itself completable, attaches a result-data entry to the result set and
 * reports an analytics event. getReward recomputes the amount from the stored bet on each call,
 * and Reset clears the bet and the flag. The odds object holds the frequency and bet multiplier
 * and keeps its defaults until Parse reads them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class CoinRainSideExperience : ISideExperience {
		private long _totalBet;
		private bool _canReportReward;
		private CoinRainSideExperienceOdds _coinRainSideExperienceOdds;

		public CoinRainSideExperience()
		{
			this._coinRainSideExperienceOdds = new CoinRainSideExperienceOdds();
		}

		public void SetOddsData(List<OddsData> oddsData)
		{
		}

		public bool canCompleteExperience()
		{
			return this._canReportReward;
		}

		public bool canCompleteExperienceInCascade()
		{
			return false;
		}

		public long getReward()
		{
			// Bet times multiplier, truncated to a long and then floored to a multiple of 10: a
			// bet of 1234 with the default 3 gives 3702, then 3700.
			long reward = (long)(this._totalBet * this._coinRainSideExperienceOdds.totalBetModifier);
			reward -= reward % 10;
			return reward;
		}

		public void Reset()
		{
			this._totalBet = 0;
			this._canReportReward = false;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
		{
			
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
		{
			this._totalBet = totalBet;
			// The int overload of Random.Range excludes its max, so with the default of 300 this
			// passes on about one spin in 300.
			if(Random.Range(0, _coinRainSideExperienceOdds.onceEveryXSpins) == 0)
			{
				// Smaller rewards are never granted; with multiplier 3 a bet of 33 gives 90 and is
				// skipped, while 34 gives 100.
				if(100 <= this.getReward()){
                    if(Random.Range(0, 0) == 0)
                    {
					    this._canReportReward = true;
					    resultSet.AddSideExperienceResultData(new CoinRainSideExperienceResultData(this.getReward()));
					    AnalyticsManager.sharedManager ().reportEventWithStandardParameters ("CoinRainRewardGive", new Dictionary<string, string>(){
						    {"reward", this.getReward().ToString()}
					    });
                    }
                }
			}
		}

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{

		}

		public void addSideExperienceInitialData(ResultSet resultSet)
		{
			
		}

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return this._coinRainSideExperienceOdds;
		}

		public void OnAddedFreeSpins(int freeSpins)
		{
			
		}
	}

	public class CoinRainSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        private int _debug_lastOnceEveryXSpins;
        private float _debug_lastTotalBetModifier;

		private int _onceEveryXSpins;
		private float _totalBetModifier;

		public CoinRainSideExperienceOdds()
		{
			this._setDefaultValues();
		}

		public int onceEveryXSpins
		{
			get{
				return this._onceEveryXSpins;
			}
			private set{
				this._onceEveryXSpins = value;
			}
		}

		public float totalBetModifier{
			get{
				return this._totalBetModifier;
			}
			private set{
				this._totalBetModifier = value;
			}
		}

		public void Parse(JSONObject jsonObject)
		{
			// False here means a field was missing: either missing number restores both defaults,
			// while a missing or different experienceName leaves the values unchanged.
			bool foundError = true;
			if (jsonObject.hasFieldOfType ("experienceName", JSONObject.Type.STRING)) {
				if (string.Equals (jsonObject.GetField ("experienceName").str, this.getOddsUniqueName ())) {
					if (jsonObject.hasFieldOfType ("spinModifier", JSONObject.Type.NUMBER)) {
						this.onceEveryXSpins = (int)jsonObject.GetField ("spinModifier").n;
					} else {
						foundError = false;
					}
					if (jsonObject.hasFieldOfType ("rewardModifier", JSONObject.Type.NUMBER)) {
						this.totalBetModifier = jsonObject.GetField ("rewardModifier").f;
					} else {
						foundError = false;
					}
				}
			}
			if (!foundError) {
				LogManager.sharedManager.LogError ("Warning: problem when parsing json:common");
				this._setDefaultValues ();
			}

            // Records whatever values are in effect after the call, whether parsed, defaulted or
            // unchanged.
            _debug_lastOnceEveryXSpins = this.onceEveryXSpins;
            _debug_lastTotalBetModifier = totalBetModifier;
		}

		private void _setDefaultValues()
		{
			this.onceEveryXSpins = 300;
			this.totalBetModifier = 3f;
		}
		
		public string getOddsUniqueName(){
			return MelriRia.SideExperienceDataType.COIN_RAIN.ToString();
		}
		
		public MelriRia.SideExperienceDataType getDataType(){
			return MelriRia.SideExperienceDataType.COIN_RAIN;
		}
	}
}
