// Stand-in for Spine's AnimationState and TrackEntry: keeps each track's current and queued animations and plays them over the engine's frames
// (no skeleton data exists, so each animation lasts AnimationEnd seconds, DefaultAnimationDuration unless set); a non-looping animation fires
// Complete then End when it finishes, a looping one fires Complete each loop; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
	public class TrackEntry
	{
		public int TrackIndex { get; internal set; }
		public string AnimationName { get; internal set; }
		public bool Loop { get; set; }
		public float Delay { get; set; }
		public float TrackTime { get; set; }
		public float AnimationEnd { get; set; }
		internal bool completed;

		public event AnimationState.TrackEntryDelegate Start, End, Complete;

		internal void OnStart() { if (Start != null) Start(this); }
		internal void OnEnd() { if (End != null) End(this); }
		internal void OnComplete() { if (Complete != null) Complete(this); }

		public override string ToString() { return AnimationName ?? "<none>"; }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		public static float DefaultAnimationDuration = 1f;

		public event TrackEntryDelegate Start, End, Complete;

		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<List<TrackEntry>> queues = new List<List<TrackEntry>>();

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Expand(trackIndex);
			queues[trackIndex].Clear();
			var entry = NewEntry(trackIndex, animationName, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex >= tracks.Count) return;
			queues[trackIndex].Clear();
			var old = tracks[trackIndex];
			tracks[trackIndex] = null;
			if (old != null) Fire(old, c => c.OnEnd(), End);
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			Expand(trackIndex);
			var queue = queues[trackIndex];
			var last = queue.Count > 0 ? queue[queue.Count - 1] : tracks[trackIndex];
			var entry = NewEntry(trackIndex, animationName, loop);
			if (last == null)
			{
				entry.Delay = delay;
				SetCurrent(trackIndex, entry);
				entry.TrackTime = -delay;
				return entry;
			}
			if (delay <= 0f)
			{
				float duration = last.AnimationEnd;
				if (duration <= 0f) delay = last.TrackTime;
				else if (last.Loop) delay += duration * (1 + (int)(System.Math.Max(0f, last.TrackTime) / duration));
				else delay += System.Math.Max(duration, last.TrackTime);
			}
			entry.Delay = delay;
			queue.Add(entry);
			return entry;
		}

		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				var current = tracks[i];
				if (current == null) continue;
				float before = current.TrackTime;
				current.TrackTime += delta;
				var queue = queues[i];
				if (current.AnimationEnd > 0f && current.TrackTime >= current.AnimationEnd)
				{
					if (current.Loop)
					{
						int loopsBefore = before <= 0f ? 0 : (int)(before / current.AnimationEnd);
						int loopsNow = (int)(current.TrackTime / current.AnimationEnd);
						for (int n = loopsBefore; n < loopsNow; n++) Fire(current, c => c.OnComplete(), Complete);
					}
					else if (!current.completed)
					{
						current.completed = true;
						Fire(current, c => c.OnComplete(), Complete);
						if (tracks[i] != current) continue;
					}
				}
				if (queue.Count > 0)
				{
					var next = queue[0];
					if (current.TrackTime >= next.Delay)
					{
						queue.RemoveAt(0);
						float overshoot = current.TrackTime - next.Delay;
						SetCurrent(i, next);
						next.TrackTime = overshoot;
					}
				}
				else if (!current.Loop && current.completed && tracks[i] == current)
				{
					tracks[i] = null;
					Fire(current, c => c.OnEnd(), End);
				}
			}
		}

		TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
		{
			return new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop, AnimationEnd = DefaultAnimationDuration };
		}

		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			var old = tracks[trackIndex];
			tracks[trackIndex] = entry;
			if (old != null) Fire(old, c => c.OnEnd(), End);
			Fire(entry, c => c.OnStart(), Start);
		}

		void Fire(TrackEntry entry, System.Action<TrackEntry> onEntry, TrackEntryDelegate onState)
		{
			onEntry(entry);
			if (onState != null) onState(entry);
		}

		void Expand(int trackIndex)
		{
			while (tracks.Count <= trackIndex) { tracks.Add(null); queues.Add(new List<TrackEntry>()); }
		}
	}
}
