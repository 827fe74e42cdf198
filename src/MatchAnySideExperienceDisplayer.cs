/*
 * Unity component that plays the match-any side experience on screen. Create attaches it to a
 * parent object and passes in the machine settings. When Unity later calls Start, it loads the
 * animation container prefab, instantiates it and keeps its MatchAnyAnimationController.
 * DisplaySideExperience gives that controller the symbol data of a match-any win and reports the
 * win amount through the caller's callback once the animation ends. The remaining interface
 * members are empty or return fixed values.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;
using SideExperiencesModule = MelriRia;

public class MatchAnySideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
{
    private MachineSettings machineSettings;
    
    private MatchAnyAnimationController matchAnyAnimationController;
    private GameObject matchAnyParentHolder;
    private GameObject matchAnyObject;
    
    public void SetOnDisplayWinGain(Action<long> onWinGain)
    {
    }  
    
    public void OnMachineExit()
    {
    }

    /// <summary>
    /// Returns false because this displayer holds no progress that leaving the machine could lose.
    /// </summary>
    public bool shouldPromptProgressLossOnExit()
    {
        return false;
    }

    /// <summary>
    /// AddComponent creates the component, and Construct stores the settings right away. Unity runs
    /// Start later, and Start needs those settings to load the prefab.
    /// </summary>
    public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
    {
        MatchAnySideExperienceDisplayer displayer =  parent.AddComponent<MatchAnySideExperienceDisplayer>();
        displayer.Construct(machineSettings);
        return displayer;
    }

    private void Construct(MachineSettings machineSettings)
    {
        this.machineSettings = machineSettings;
    }
    
    void Start()
    {
        SetupMatchAnyExperience();
    }

    private void SetupMatchAnyExperience ()
    {
        // The prefab is requested under the machine tag from the settings. The instance is
        // parented under this object, and its controller receives the same settings.
        GameObject matchAnyExperienceContainer = ResourceManager.sharedManager.LoadPrefab("MachineBundle/SideExperiences/MatchAnyAnimationContainer", machineSettings.MACHINE_TAG);

        GameObject matchAnyExperienceContainerObj = Instantiate(matchAnyExperienceContainer);
        matchAnyExperienceContainerObj.transform.parent = gameObject.transform;
        matchAnyAnimationController = matchAnyExperienceContainerObj.GetComponent<MatchAnyAnimationController>();
        matchAnyAnimationController.SetMachineSettings(this.machineSettings);
    }


    /// <summary>
    /// Returns true only for a SIDE_EXPERIENCE win whose side win type is MATCH_ANY_WIN.
    /// </summary>
    public bool hasSideExperienceToDisplay(IWin win)
    {
        if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
        {
            ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
            if (sideExperienceWin.getSideWinType() == SideExperiencesModule.SIDE_WIN_TYPE.MATCH_ANY_WIN)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// After both type checks the win is cast to MatchAnySideExperienceWin. onWinEnd receives
    /// getWinAmount only when the animation's completion callback fires. A side experience win of
    /// another side type neither animates nor invokes onWinEnd.
    /// </summary>
    public void DisplaySideExperience(IWin win, Action<long> onWinEnd)
    {
        if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
        {
            ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
            if (sideExperienceWin.getSideWinType() == SideExperiencesModule.SIDE_WIN_TYPE.MATCH_ANY_WIN)
            {
                MatchAnySideExperienceWin matchAnySideExperienceWin = (MatchAnySideExperienceWin) win;
                List<MatchAnySideExperienceSymbolData> matchAnySideExperienceSymbolDataList =
                    matchAnySideExperienceWin.getSymbolsSideExperienceData();
                matchAnyAnimationController.RunMatchAnyAnimation(matchAnySideExperienceSymbolDataList,
                    () =>
                    {
                        onWinEnd.Invoke(matchAnySideExperienceWin.getWinAmount());
                    });
            }
        }
        else
        {
            LogManager.sharedManager.LogError("Trying to show match any side experience without ISideExperinceWin interface");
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
