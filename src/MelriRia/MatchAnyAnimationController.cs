/*
 * Starts the side-experience runner found on the same GameObject, waits the runner's wild hold
 * time, then waits its start delay plus duration before calling the completion callback. The
 * runner is looked up in Awake, so the GameObject must carry a component implementing
 * ISideExperienceAnimationRunner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class MatchAnyAnimationController : MonoBehaviour
	{
		private ISideExperienceAnimationRunner sideAnimationRunner; 

		private MachineSettings machineSettings;

		// Use this for initialization
		void Awake()
		{
			sideAnimationRunner = (ISideExperienceAnimationRunner)gameObject.GetComponent(typeof(ISideExperienceAnimationRunner));
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{
			this.machineSettings = machineSettings;
		}

		//Runs the wild animation for every symbols passed and then calls the onCompletion delegate
		public void RunMatchAnyAnimation( List<MatchAnySideExperienceSymbolData> symbolsList, System.Action onCompletion)
		{
			// The second wait runs as its own coroutine, started from the first one's callback;
			// with the volcano runner the waits are 0.5 and 0 seconds.
			StartCoroutine(PlayWildAnimationCoroutine(symbolsList, () => StartCoroutine(runAnimationDelays(onCompletion))));
		}

		private IEnumerator PlayWildAnimationCoroutine( List<MatchAnySideExperienceSymbolData> symbolsList, System.Action onCompletion)
		{
			yield return StartCoroutine(sideAnimationRunner.runSideExperienceAnimation(symbolsList));
			yield return new WaitForSeconds(sideAnimationRunner.wildAnimationDuration);
			if(onCompletion != null)
			{
				onCompletion();
			}
		}

		private IEnumerator runAnimationDelays(System.Action onCompletion){
			yield return new WaitForSeconds(sideAnimationRunner.animationStartDelay + sideAnimationRunner.animationDuration);
			if(onCompletion != null)
			{
				onCompletion();
			}
		}
	}
}
