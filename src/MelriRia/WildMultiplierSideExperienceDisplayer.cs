/*
 * Adds a multiplier-wild side experience to a reel machine. Create attaches the component to a
 * parent and stores the machine settings before Unity calls Start. Start then instantiates the
 * wild-multiplier animation prefab as a child and hands those settings to its controller. A win
 * counts as displayable only when it is a side-experience win whose side type is multiplier wilds.
 * DisplaySideExperience plays the controller's animation for such a win and passes the win amount
 * to the caller's callback once that animation ends. The remaining interface methods do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace MelriRia{
	public class WildMultiplierSideExperienceDisplayer : MonoBehaviour,ISideExperienceDisplayer{
		MachineSettings machineSettings;
		WildMultiplierAnimationController myWildMultiplierAnimationController;
		GameObject m_side_experience_features_display_go;
		GameObject m_multiplier_wild_display_go;
		
		public void SetOnDisplayWinGain (System.Action<long> onWinGain){}

		public void OnMachineExit(){}

		public bool shouldPromptProgressLossOnExit(){
			return false;
		}

		/// <summary>
		/// Construct runs right after AddComponent and before Unity calls Start, so machineSettings
		/// is already set when SetupMultiplierWild reads it.
		/// </summary>
		public static ISideExperienceDisplayer Create(GameObject parent,MachineSettings machineSettings){
			WildMultiplierSideExperienceDisplayer wildMultiplierSideExperienceDisplayer = parent.AddComponent<WildMultiplierSideExperienceDisplayer>();
			wildMultiplierSideExperienceDisplayer.Construct(machineSettings);
			return wildMultiplierSideExperienceDisplayer;
		}

		void Construct(MachineSettings machineSettings){
			this.machineSettings = machineSettings;
		}

		void Start(){
			SetupMultiplierWild();
		}

		void SetupMultiplierWild(){
			GameObject prefabToLoad = ResourceManager.sharedManager.LoadPrefab(MachineResourcePathCustomizer.WILD_MULTIPLIER_ANIMATION_PREFAB_PATH,machineSettings.MACHINE_TAG); 
			GameObject multiplierWildPrefab = GameObject.Instantiate(prefabToLoad);

			// Parenting the instance under this object ties its lifetime and transform to the
			// displayer's object.
			multiplierWildPrefab.transform.parent = gameObject.transform;
			myWildMultiplierAnimationController = multiplierWildPrefab.GetComponent<WildMultiplierAnimationController>();
			myWildMultiplierAnimationController.SetMachineSettings(machineSettings);
		}
		
		public bool hasSideExperienceToDisplay(IWin win){
			if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE){
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
				if(sideExperienceWin.getSideWinType()== SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A non-side-experience win only logs an error, and a side-experience win of another side
		/// type does nothing. In both cases onWinEnd is never invoked.
		/// </summary>
		public void DisplaySideExperience(IWin win,System.Action<long> onWinEnd){
			if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE){
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
				if(sideExperienceWin.getSideWinType()== SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN){
					// The cast relies on the multiplier-wilds side type being carried by a
					// WildMultiplierSideExperienceWin object. Any other concrete type throws
					// InvalidCastException here.
					WildMultiplierSideExperienceWin wildMultiplierSideExperienceWin = (WildMultiplierSideExperienceWin) win;
					List<WildMultiplierSideExperienceSymbolData> wildMultiplierSideExperienceSymbolData = wildMultiplierSideExperienceWin.getSymbolsSideExperienceData();
					// onWinEnd is called from the controller's completion callback, so the caller
					// learns the win amount only after the animation has finished.
					myWildMultiplierAnimationController.RunMultiplierWildAnimation(wildMultiplierSideExperienceSymbolData,()=>{ onWinEnd(wildMultiplierSideExperienceWin.getWinAmount()); });
				}
			}else{
				LogManager.sharedManager.LogError("Unknown type of side experience ");
			}
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult){}
		
		public void DisplaySideExperienceOnSpinEnd(){}

		public void DisplayInitialState(ResultSet spinResult){}
	}
}
