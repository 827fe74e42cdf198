/*
 * Shows the wild-dragon side experience on a machine. Create attaches this component and stores
 * the settings and containers. Start then instantiates the animation controller prefab, passes
 * those values to it and keeps it hidden until a wild-dragon win is displayed. Displaying a win
 * shuffles the symbols, then runs the build-up sequence for exactly one symbol and the two-pass
 * burn otherwise. The completion callback reports the win amount and hides the animator. The
 * remaining interface members do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    
    public class WildDragonSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        
        private MachineSettings _machineSettings;
        private WildDragonAnimationController _wildDragonAnimator;
        private GameObject _machineBackgroundSymbols;
        private GameObject _machineSymbols;
        
        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }
        
        public void OnMachineExit()
        {
        }
        
        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }
        
        /// <summary>
        /// Construct runs right after AddComponent in the same call, so the fields are already set
        /// when Unity later calls Start.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, 
                                                      MachineSettings machineSettings, 
                                                      GameObject background,
                                                      GameObject symbolsCollection)
        {
            WildDragonSideExperienceDisplayer displayer = parent.AddComponent<WildDragonSideExperienceDisplayer>();
            displayer.Construct(machineSettings, background, symbolsCollection);
            return displayer;
        }
        
        private void Construct(MachineSettings machineSettings, GameObject background, GameObject symbolsCollection)
        {
            _machineSettings = machineSettings;
            _machineBackgroundSymbols = background;
            _machineSymbols = symbolsCollection;
        }

        
        private void Start()
        {
            // The controller prefab is loaded by the name WildDragonAnimationController.
            GameObject wildDragonAnimatorPrefab = ResourceManager.sharedManager.LoadPrefab("WildDragonAnimationController");

            var newPrefabGameObject = Instantiate(wildDragonAnimatorPrefab);
            newPrefabGameObject.transform.parent = gameObject.transform;
            _wildDragonAnimator = newPrefabGameObject.GetComponent<WildDragonAnimationController>();
            _wildDragonAnimator.Init(_machineBackgroundSymbols, _machineSymbols);
            _wildDragonAnimator.SetMachineSettings(_machineSettings);
            // The animator stays hidden until SetupWildDragon shows it for a win.
            _wildDragonAnimator.gameObject.SetActive(false);
        }

        private void SetupWildDragon()
        {
            _wildDragonAnimator.gameObject.SetActive(true);
        }
    
        /// <summary>
        /// Returns true only for side-experience wins whose side win type is WILD_DRAGON_WIN.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideWin = (ISideExperienceWin)win;
                if (sideWin.getSideWinType() == SIDE_WIN_TYPE.WILD_DRAGON_WIN)
                {
                    return true;
                }
            }
            return false;
        }

        public void DisplaySideExperience(IWin win, Action<long> onWinEnd)
        {
            // The call returns at once. The sequence itself runs as coroutines on the animator,
            // and onWinEnd fires when they finish.
            DisplaySideExperienceCoroutine(win, onWinEnd);
        }
        
        private void DisplaySideExperienceCoroutine(IWin win, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideWin = (ISideExperienceWin)win;
                if (sideWin.getSideWinType() == SIDE_WIN_TYPE.WILD_DRAGON_WIN)
                {
                    SetupWildDragon();
                    WildDragonSideExperienceWin wildDragonSideExperienceWin = (WildDragonSideExperienceWin)win;
                    List<WildDragonSideExperienceSymbolData> wildDragonSideExperienceSymbolsDataList = wildDragonSideExperienceWin.getSymbolsSideExperienceData();
                    // The shuffle sets the order of the lit-symbol list and so the order of the
                    // staggered wild swaps.
                    Shuffle(wildDragonSideExperienceSymbolsDataList);
                    List<Symbol> symbolsList = new List<Symbol>();
                    foreach (WildDragonSideExperienceSymbolData wildDragonSideExperienceSymbolData in wildDragonSideExperienceSymbolsDataList)
                    {
                        symbolsList.Add(wildDragonSideExperienceSymbolData.symbol);
                    }
                    // The callback reports the win amount first and only then hides the animator.
                    Action onCompletion = delegate() 
                    {
                        onWinEnd(wildDragonSideExperienceWin.getWinAmount());
                        _wildDragonAnimator.gameObject.SetActive(false);
                    };
                    // A count of exactly one takes the build-up path. Every other count, zero
                    // included, takes the two-pass burn.
                    if (symbolsList.Count == 1)
                    {
                        _wildDragonAnimator.RunBuildUpBurnAnimation(symbolsList, onCompletion);
                    }
                    else
                    {
                        _wildDragonAnimator.RunSymbolsBurnAnimation(symbolsList, onCompletion);
                    }
                }
            }
            else
            {
                LogManager.sharedManager.LogError("WildDragonSideExperienceData can't be null.");
            }
        }
        
        /// <summary>
        /// This is a Fisher-Yates shuffle: n walks down from the last index, and each step swaps
        /// slot n with a random k from 0 to n. For 3 items, the first step picks k from 0 to 2 and
        /// the second from 0 to 1.
        /// </summary>
        private void Shuffle<T>(IList<T> list)
        {
            System.Random rng = new System.Random();
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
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
    }
}
