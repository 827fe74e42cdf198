/*
 * Plays a side experience animation over match-any symbols as a coroutine, exposing its duration,
 * start delay and wild animation duration.
 */
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public interface ISideExperienceAnimationRunner
	{
		float animationDuration { get; }
		float animationStartDelay { get; }
		float wildAnimationDuration { get; }
		IEnumerator runSideExperienceAnimation(List<MatchAnySideExperienceSymbolData> symbolList);
	}
}
