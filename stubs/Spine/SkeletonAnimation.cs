// Stand-in for spine-unity's SkeletonAnimation component: owns an AnimationState that the engine's frames advance; AnimationName and loop set track 0; nothing is drawn.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	[SerializeField] string _animationName;
	public bool loop;

	public Spine.AnimationState state { get; } = new Spine.AnimationState();

	public string AnimationName
	{
		get
		{
			var entry = state.GetCurrent(0);
			return entry == null ? null : entry.AnimationName;
		}
		set
		{
			var current = state.GetCurrent(0);
			if (current != null && current.AnimationName == value && current.Loop == loop) return;
			_animationName = value;
			if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
			else state.SetAnimation(0, value, loop);
		}
	}

	void Awake()
	{
		if (!string.IsNullOrEmpty(_animationName) && state.GetCurrent(0) == null) state.SetAnimation(0, _animationName, loop);
	}

	void Update() { state.Update(Time.deltaTime); }
}
