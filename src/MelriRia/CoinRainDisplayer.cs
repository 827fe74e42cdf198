/*
 * Shows a coin-rain win. The win amount is split into coin values, a CoinRainScreen prefab is
 * loaded under the given resource tag and shown with those values, each coin's landing passes its
 * value to the callback set through SetOnDisplayWinGain, and the end callback gets 0 when the
 * screen finishes. Only COIN_RAIN_WIN side wins are handled; the spin start, spin end, initial
 * state and exit hooks do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
    public class CoinRainDisplayer : ISideExperienceDisplayer
    {
        public enum CoinRainValueType {
            BIG,
            MIDDLE,
            SMALL
        };

        public class CoinRainValue {
            public Int32 value;
            public CoinRainValueType valueType;

            public CoinRainValue(Int32 value, CoinRainValueType valueType) {
                this.value = value;
                this.valueType = valueType;
            }
        }

        private Action<long> onWinGain;
        private string resourceRequestTag;

        public CoinRainDisplayer(string resourceRequestTag) {
            this.resourceRequestTag = resourceRequestTag;
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain) {
            this.onWinGain = onWinGain;
        }

        /// <summary>
        /// The coin's int value is widened to long for the listener; nothing happens if no listener
        /// was set.
        /// </summary>
        private void DisplayWin(Int32 amount) {
            if (onWinGain != null) {
                onWinGain(amount);
            }
        }

        #region ISideExperienceDisplayer implementation

        public void DisplaySideExperience(IWin win, Action<long> onWinEnd)
        {
            ISideExperienceWin sideWin = (ISideExperienceWin)win;
            if (sideWin.getSideWinType() == SIDE_WIN_TYPE.COIN_RAIN_WIN)
            {
                CoinRainWin coinRainWin = (CoinRainWin)sideWin;

                // Coin sizes are 1/200, 1/100 and 1/50 of the win, truncated; a win of 1000 gives
                // 5, 10 and 20.
                Int32 bigValue = (Int32)(coinRainWin.getWinAmount() / 200);
                Int32 middleValue = (Int32)(coinRainWin.getWinAmount() / 100);
                Int32 smallValue = (Int32)(coinRainWin.getWinAmount() / 50);

                var structure = new List<CoinRainValue>() {
                    new CoinRainValue(bigValue, CoinRainValueType.SMALL),
                    new CoinRainValue(middleValue, CoinRainValueType.MIDDLE),
                    new CoinRainValue(smallValue, CoinRainValueType.BIG)
                };

                var values = new List<CoinRainValue>();

                long remainingAmount = coinRainWin.getWinAmount();

                // Splits the win into coins that sum exactly to it. With 1000, randomly picked 5s,
                // 10s and 20s are taken whenever they fit, a pick larger than the remainder is
                // simply tried again, and once less than 5 is left that remainder becomes one last
                // coin. Any win under 50 makes smallValue 0, so the whole amount becomes a single
                // coin.
                while (remainingAmount != 0) {
                    CoinRainValue selectedValue = null;

                    if (remainingAmount < bigValue || smallValue == 0) {
                        selectedValue = new CoinRainValue((Int32)remainingAmount, CoinRainValueType.SMALL);
                    } else {
                        // Questionable method to dispatch coins in big and small
                        Int32 index = UnityEngine.Random.Range(0, structure.Count);
                        selectedValue = structure[index];

                        if (selectedValue.value == 0) {
                            // Handles division rounding, we don't need an empty value
                            continue;
                        }
                    }

                    if (selectedValue.value <= remainingAmount) {
                        remainingAmount -= selectedValue.value;
                        values.Add(selectedValue);
                    }
                }

                GameObject prefab = ResourceManager.sharedManager.LoadPrefab("CoinRainScreen", resourceRequestTag);
                GameObject prefabClone = GameObject.Instantiate(prefab);
                CoinRainScreen coinRain = prefabClone.GetComponent<CoinRainScreen>();
                coinRain.onDisplayWin = DisplayWin;
                // onWinEnd always receives 0 here, so the coin-rain amount reaches the listener
                // through the per-coin onWinGain calls rather than through the end callback.
                coinRain.Display(values, () => { onWinEnd(0); } );
            }
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            // The win must be an ISideExperienceWin, otherwise this cast throws; the result is
            // true only for coin-rain side wins.
            ISideExperienceWin sideWin = (ISideExperienceWin)win;
            
            if (sideWin.getSideWinType() == SIDE_WIN_TYPE.COIN_RAIN_WIN)
            {
                return true;
            }
            
            return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
        }

	#endregion
    }
}
