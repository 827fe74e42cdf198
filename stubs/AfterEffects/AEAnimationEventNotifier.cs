// Stand-in for the After Effects importer's AEAnimationEventNotifier: calls the actions registered for a frame when the AfterEffectAnimation on its object enters that frame.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AfterEffectAnimation))]
public class AEAnimationEventNotifier : MonoBehaviour
{
	readonly Dictionary<int, List<Action>> actions = new Dictionary<int, List<Action>>();

	public void RegisterActionWithFrame(int frame, Action action)
	{
		if (!actions.TryGetValue(frame, out var list)) actions[frame] = list = new List<Action>();
		list.Add(action);
	}

	internal void FrameEntered(int frame)
	{
		if (actions.TryGetValue(frame, out var list))
			foreach (var action in list.ToArray()) action();
	}
}
