/*
 * Builds the lists of prefab, sound, text asset and scene names that a machine stage needs. Each
 * list starts from fixed base names and adds entries chosen by the sibling MachineSettings
 * component. Each getter reads the settings again on every call. The prefab and sound getters
 * return new deduplicated lists, so a name added by several flags appears once. requiredTextAssets
 * returns its stored list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{

[RequireComponent(typeof(MachineSettings))]	
public class MachineStageSettings : AbstractStageSetting
{
	/// <summary>
	/// Inspector-set names appended last to requiredPrefabs; it must not be null when that getter
	/// runs, since AddRange rejects null.
	/// </summary>
	public List<String> m_ExtraPrefabs;
	
	/// <summary>
	/// Base sounds that every result of requiredSounds starts with, before type- and flag-specific
	/// additions.
	/// </summary>
	List<String> m_RequiredSounds = new List<string>()
	{
		Sounds.LOBBY,
		Sounds.LOBBY_START,
		Sounds.LOBBY_START_BUTTON,
		Sounds.X2_COLLECTED,
		Sounds.COLLECT_ROTATION,
		Sounds.BUTTON_PRESS,
		Sounds.BUTTON_PRESS_CANCEL,
		Sounds.MACHINE_UNLOCKED,
		Sounds.BUTTON_COLLECT_PINIT_UP,
		Sounds.BUTTON_COLLECT_PINIT_START,
		Sounds.FREE_SPINS,
		Sounds.EXPERIENCE_BAR_TICK,
		Sounds.EXPERIENCE_BAR_FILL,
		Sounds.EXPERIENCE_ANIM_BOOST_POINTS,
	};
	
	/// <summary>
	/// Base prefabs copied into every requiredPrefabs result; it includes EXPERIENCE_NOTIFICATION,
	/// which the scatter check below relies on.
	/// </summary>
	List<String> m_RequiredPrefabs = new List<string>()
	{
		MainPrefabs.LOBBY,
		MainPrefabs.STAGE_UNLOCKED_NOTIFICATION,
		MainPrefabs.BUTTON_COLLECT_PINIT_SEQUENCE,
		MainPrefabs.VERTICAL_LABEL,
		MainPrefabs.VERTICAL_LABEL_X2,
		MainPrefabs.REEL_CONTAINER,
		MainPrefabs.SPIN_BUTTON,
		MainPrefabs.BUTTON_COLLECT_LEAVE_LOBBY, 
		MainPrefabs.BUTTON_COLLECT_PINIT,
		MainPrefabs.BUTTON_PRESS,
		MainPrefabs.REEL_TURBO_PARTICLE,
		MainPrefabs.FREE_SPINS_BUTTON,
		MainPrefabs.EXPERIENCE_NOTIFICATION,
		MainPrefabs.LOBBY_SHOP,
		MainPrefabs.EXPERIENCE_BOOST_PARTICLES
	};
	
	List<String> m_RequiredTextAssets = new List<string>()
	{
		TextAssetsPrefabs.FREE_SPINS_SCENES
	};
	
	/// <summary>
	/// Added only when MACHINE_TYPE is CASCADE.
	/// </summary>
	List<String> m_CascademachineSounds = new List<string>()
	{
		CascadeAnimation.CASCADE_FALL,
		CascadeAnimation.CASCADE_EXPLODE
	};
	
	/// <summary>
	/// Added only for CLASSIC machines.
	/// </summary>
	List<String> m_ClassicMachineSounds = new List<string>()
	{
		DefaultSpinSounds.CLASSIC_REEL_STOP
	};
	
	/// <summary>
	/// Added only for the TABLE_3X4X4X4X3 reel layout, independent of machine type.
	/// </summary>
	List<String> m_5ReelMachineSounds = new List<string>()
	{
		DefaultSpinSounds.FIVE_REEL_STOP
	};
	
	/// <summary>
	/// Added when ENABLE_FLYING_SACK is set.
	/// </summary>
	List<String> m_FlyingSackPrefabs = new List<string>()
	{
		Scatter.FLYING_SACK
	};


	public override List<string> requiredPrefabs
	{
		get 
		{
			List<String> prefabs = new List<string>();
			prefabs.AddRange(m_RequiredPrefabs);
			
			// Fetched on each read, so changes to the settings show up in the next list built.
			var settings = GetComponent<MachineSettings>();
			
			if(settings.ENABLE_FLYING_SACK)
			{
				prefabs.AddRange(m_FlyingSackPrefabs);
			}
			
			if(settings.ENABLE_DIAMOND_SACK)
			{
				prefabs.Add(Scatter.PART_PRISE_OPEN);
			}
			
			// The three win screen prefabs are added unconditionally, whatever the flags.
			prefabs.Add(settings.WIN_SCREENS_DEFINITIONS.bigWinScreen.mainPrefab);
			prefabs.Add(settings.WIN_SCREENS_DEFINITIONS.megaWinScreen.mainPrefab);
			prefabs.Add(settings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.mainPrefab);
			
			// Burst particles are requested only when the machine is both CASCADE and BURSTING.
			if(settings.MACHINE_TYPE == MachineType.CASCADE)
			{
				if(settings.CASCADE_TYPE == CascadeType.BURSTING)
				{
					prefabs.Add(CascadeAnimation.BURST_PARTICLE2);
					prefabs.Add(CascadeAnimation.BURST_PARTICLE1);
				}
			}
			if(settings.SpecialEffects.hasExperienceGainAnimation)
			{
				prefabs.Add(SpecialEffects.EXPERIENCE_FLY_ANIMATION);
			}
			
			if(settings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
			{
				prefabs.Add(SideExperiencePrefabs.SYMBOL_SIDEBAR_SIDE_EXPERIENCE);
			}
			
			if(settings.data.sideExperiencesConfiguration.hasExpandedWilds)
			{
				prefabs.Add(SideExperiencePrefabs.EXPANDED_WILDS_SIDE_EXPERIENCE);
			}
			
			if(settings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
			{
				prefabs.Add(SideExperiencePrefabs.WILD_DRAGON_SIDE_EXPERIENCE);
			}
			
			if(settings.data.sideExperiencesConfiguration.hasCoinRain)
			{
				prefabs.Add(SideExperiencePrefabs.COIN_RAIN_SIDE_EXPERIENCE);
			}
			
			if(settings.data.hasCustomFreeSpinsContainer)
			{
				prefabs.Add(FreeSpinScatterPrefabs.FREE_SPINS_CONTAINER);
			}
			
			if(settings.data.specialEffects.showLineWinAmount)
			{
				prefabs.Add(SpecialEffects.LINE_WIN_ANIMATION);
			}
			
			if(settings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
			{
				prefabs.Add(SideExperiencePrefabs.WILD_MULTIPLIER_SIDE_EXPERIENCE);
			}
			
			if(settings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
			{
				prefabs.Add(SideExperiencePrefabs.MATCH_ANY_SIDE_EXPERIENCE);
			}
			
			if(settings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
			{
				prefabs.Add(SideExperiencePrefabs.FREE_SPINS_CONST_REEL_CHANGE_SIDE_EXPERIENCE);
			}
			
			if(settings.data.sideExperiencesConfiguration.hasGenieSideExperience)
			{
				prefabs.Add(SideExperiencePrefabs.GENIE_SIDE_EXPERIENCE);
			}
			
			if(settings.data.hasStageUnlockPopup)
			{
				prefabs.Add(StageUnlockPopup.MACHINE_UNLOCK_POPUP_PREFAB);
			}
			
			if(settings.data.hasScatterBuildup)
			{
				prefabs.Add(MiscPrefabs.SPECIAL_EFFECTS_CONTROLLER);
			}
			
			if(settings.data.useMenuPrefab)
			{
				prefabs.Add(MainPrefabs.MACHINE_MENU_SCREEN);
			}
			
			if(settings.data.hasFiveOfAKindScreen)
			{
				prefabs.Add(settings.data.fiveOfAKindPrefabName);
			}
			
			// The scatter screen is added unless its name equals EXPERIENCE_NOTIFICATION, which
			// the base list already holds.
			if(!settings.SCATTER_CONFIGURATION.scatterScreenName.Equals(MainPrefabs.EXPERIENCE_NOTIFICATION))
			{
				prefabs.Add(settings.SCATTER_CONFIGURATION.scatterScreenName);
			}
			
			if(settings.SCATTER_CONFIGURATION.hasRetrigger)
			{
				prefabs.Add(MainPrefabs.SCATTER_RETRIGGER);
			}
			
			if(settings.data.jackpotConfiguration.hasProgressiveJackpots)
			{
				prefabs.Add(JackpotPrefabs.JACKPOTS_POPUP_PREFAB);
				prefabs.Add(JackpotPrefabs.JACKPOT_COUNTER_PREFAB);
			}
			
			if(settings.HEIGHT_CONFIGURATION.hasMysteryBox)
			{
				prefabs.Add(MainPrefabs.MYSTERY_BOX_PRFAB);
				prefabs.Add(SideExperiencePrefabs.MYSTERY_BOX_SIDE_EXPERIENCE);
			}
			
			// Each symbol with a particle effect adds its lower-cased name plus StopEffect. For
			// example, a symbol named Wild yields wildStopEffect. A null symbols list adds
			// nothing.
			if(settings.SYMBOL_STOP_DEFINITIONS.symbolsList != null)
			{
				foreach(var definition in settings.SYMBOL_STOP_DEFINITIONS.symbolsList)
				{
					if(definition.hasParticleEffect)
					{
						prefabs.Add(string.Format("{0}StopEffect",definition.symbol.ToString().ToLower()));
					}
				}
			}
			
			// Extra prefabs come last, so Distinct keeps the earlier copy of any name they repeat.
			prefabs.AddRange(m_ExtraPrefabs);
			
			// Distinct drops repeated names in first-seen order, and ToList gives the caller its
			// own list.
			return prefabs.Distinct().ToList();
		}
	}
	
	public override List<string> requiredSounds
	{
		get
		{
			List<String> sounds = new List<string>();
			sounds.AddRange(m_RequiredSounds);
			
			var settings = GetComponent<MachineSettings>();
			
			if(settings.MACHINE_TYPE == MachineType.CASCADE)
			{
				sounds.AddRange(m_CascademachineSounds);
				
				// Hit sounds are numbered from 1 up to count minus 1. With
				// numberOfCascadeHitSounds = 3, this adds CASCADE_HIT with 1 and with 2 appended;
				// a count of 0 or 1 adds none.
				if(1 < settings.data.cascadeAnimationSettings.numberOfCascadeHitSounds)
				{
					for(int i=1; i<settings.data.cascadeAnimationSettings.numberOfCascadeHitSounds; ++i)
					{
						sounds.Add(CascadeAnimation.CASCADE_HIT + i);
					}
				}
			}
			
			// This check and the CASCADE one test the same MACHINE_TYPE, so at most one of them
			// adds sounds.
			if(settings.MACHINE_TYPE == MachineType.CLASSIC)
			{
				sounds.AddRange(m_ClassicMachineSounds);
			}
			
			if(settings.MACHINE_TABLE_TYPE == MachineTableType.TABLE_3X4X4X4X3)
			{
				sounds.AddRange(m_5ReelMachineSounds);
			}
			
			if(settings.HAS_REAL_SPIN_SOUND)
			{
				sounds.Add(DefaultSpinSounds.SPIN_BIG_ROOM_AMBIENCE);
			}
			
			if(settings.HAS_SPIN_START_SOUND)
			{
				sounds.Add(DefaultSpinSounds.REEL_START);
			}
			
			if(settings.HAS_SCATTER_SOUND)
			{
				sounds.Add(FreeSpinScatterSounds.ON_SCATTER_SKILLS_7);
			}
			
			if(settings.HAS_SCATTER_BUILD_UP)
			{
				sounds.Add(FreeSpinScatterSounds.SCATTER_BUILD_UP_LOOP);
				sounds.Add(FreeSpinScatterSounds.SCATTER_BUILD_UP_PING);
				sounds.Add(FreeSpinScatterSounds.SCATTER_COUNT_CHANGE);
			}
			
			if(settings.ENABLE_STICKY_WILDS)
			{
				sounds.Add(FreeSpinSounds.PINGS_INCREASE);
			}
			
			if(settings.SYMBOL_STOP_DEFINITIONS.symbolsList != null)
			{
				foreach(var definition in settings.SYMBOL_STOP_DEFINITIONS.symbolsList)
				{
					if(definition.hasSymbolStoppedSound)
					{
						// Stop sounds are numbered from 1. A symbol named Wild with
						// numberOfStopSounds = 2 yields wildStop1 and wildStop2, and zero or a
						// negative count adds none.
						for(int i = 0; i < definition.numberOfStopSounds; ++i)
						{
							int index = i+1;
							sounds.Add(string.Format("{0}Stop{1}", definition.symbol.ToString().ToLower(), index.ToString()));
						}
					}
				}
			}
			
			// Win screen sounds are added for every machine, like their prefabs.
			sounds.Add(settings.WIN_SCREENS_DEFINITIONS.bigWinScreen.soundPrefab);
			sounds.Add(settings.WIN_SCREENS_DEFINITIONS.megaWinScreen.soundPrefab);
			sounds.Add(settings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.soundPrefab);
			
			if(settings.data.useRandomWinSounds)
			{
				// Random win sounds are added only when useRandomWinSounds is on; an empty list
				// adds nothing.
				if(settings.RANDOM_SOUNDS_LIST.Count > 0)
				{
					foreach(var sound in settings.RANDOM_SOUNDS_LIST)
					{
						sounds.Add(sound);
					}
				}
			}
			
			return sounds.Distinct().ToList();
		}
	}
	
	public override List<string> requiredTextAssets
	{
		get
		{
			// Returns the stored list itself, not a copy, so a caller's changes persist between
			// reads.
			return m_RequiredTextAssets;
		}
	}
	
	public override List<string> requiredScenes 
	{
		get
		{
			List<String> scenes = new List<string>();
			var settings = GetComponent<MachineSettings>();
			
			// Either all five free-spin scenes or none, depending on useScenesInsteadOfScreens;
			// this list is not deduplicated.
			if(settings.data.useScenesInsteadOfScreens)
			{
				scenes.Add(FreeSpinScenes.MACHINE_WIN_SCREEN);
				scenes.Add(FreeSpinScenes.FREE_SPIN_INTRO);
				scenes.Add(FreeSpinScenes.FREE_SPIN_LOOP);
				scenes.Add(FreeSpinScenes.FREE_SPIN_OUTRO);
				scenes.Add(FreeSpinScenes.FREE_SPIN_TO_FREE_SPIN);
			}
			
			return scenes;
		}
	}
}
}
