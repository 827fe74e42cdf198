using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	// Plays a match any experience's wild animation; the durations are the waits around it.
	public interface ISideExperienceAnimationRunner
	{
		float animationDuration { get; }
		float animationStartDelay { get; }
		float wildAnimationDuration { get; }
		IEnumerator runSideExperienceAnimation(List<MatchAnySideExperienceSymbolData> symbolList);
	}
}
