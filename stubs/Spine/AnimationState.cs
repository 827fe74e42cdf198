// Stand-in for Spine's AnimationState and TrackEntry: keeps each track's current and queued animations and plays them over the engine's frames
// (no skeleton data exists, so each animation lasts AnimationEnd seconds, DefaultAnimationDuration unless set); a non-looping animation
// leaves its track when it finishes and nothing is queued after it; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
	public class TrackEntry
	{
		public string AnimationName { get; internal set; }
		public bool Loop { get; set; }
		public float Delay { get; set; }
		public float TrackTime { get; set; }
		public float AnimationEnd { get; set; }
		internal bool completed;

		public override string ToString() { return AnimationName ?? "<none>"; }
	}

	public class AnimationState
	{
		public static float DefaultAnimationDuration = 1f;

		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<List<TrackEntry>> queues = new List<List<TrackEntry>>();

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			// Spine throws when its skeleton data has no animation of that name; this stub accepts
			// any name.
			Expand(trackIndex);
			queues[trackIndex].Clear();
			var entry = NewEntry(animationName, loop);
			tracks[trackIndex] = entry;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex >= tracks.Count) return;
			queues[trackIndex].Clear();
			tracks[trackIndex] = null;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			Expand(trackIndex);
			var queue = queues[trackIndex];
			var last = queue.Count > 0 ? queue[queue.Count - 1] : tracks[trackIndex];
			var entry = NewEntry(animationName, loop);
			if (last == null)
			{
				entry.Delay = delay;
				tracks[trackIndex] = entry;
				entry.TrackTime = -delay;
				return entry;
			}
			if (delay <= 0f)
			{
				// Spine also subtracts the mix duration between the two animations here; this stub
				// has no mix data.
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
				current.TrackTime += delta;
				var queue = queues[i];
				// Spine keeps a finished non-looping entry on its track, since TrackEnd defaults
				// to no limit.
				if (!current.Loop && current.AnimationEnd > 0f && current.TrackTime >= current.AnimationEnd) current.completed = true;
				if (queue.Count > 0)
				{
					var next = queue[0];
					if (current.TrackTime >= next.Delay)
					{
						queue.RemoveAt(0);
						float overshoot = current.TrackTime - next.Delay;
						tracks[i] = next;
						next.TrackTime = overshoot;
					}
				}
				else if (current.completed) tracks[i] = null;
			}
		}

		TrackEntry NewEntry(string animationName, bool loop)
		{
			return new TrackEntry { AnimationName = animationName, Loop = loop, AnimationEnd = DefaultAnimationDuration };
		}

		void Expand(int trackIndex)
		{
			while (tracks.Count <= trackIndex) { tracks.Add(null); queues.Add(new List<TrackEntry>()); }
		}
	}
}
