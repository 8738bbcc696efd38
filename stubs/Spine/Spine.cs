// Stand-in for the Spine runtime (SkeletonAnimation, SkeletonDataAsset, SkeletonUtilityBone, Spine.*). The art
// is missing: a SkeletonDataAsset is a placeholder listing animations (name, duration, timeline events), and a
// name it does not list plays as a blank animation of defaultDuration. Nothing is drawn; the tracks, the slot
// attachments and the skin are kept for the host to read.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject {
	public float defaultDuration = 1f;
	public List<Spine.Animation> animations = new List<Spine.Animation>();

	/// <summary>The host's: lists an animation with its length and its timeline events (time, name).</summary>
	public SkeletonDataAsset Add(string animationName, float duration, params (float time, string name)[] events) {
		animations.Add(new Spine.Animation(animationName, duration, events));
		return this;
	}
	public Spine.Animation FindAnimation(string animationName) {
		return animations.FirstOrDefault(a => a.Name == animationName) ?? new Spine.Animation(animationName, defaultDuration);
	}
}

/// <summary>Plays the data's animations on its own state and skeleton; a copy or Reset gets new ones.</summary>
public class SkeletonAnimation : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;
	Spine.AnimationState animationState;
	Spine.Skeleton skeletonInstance;

	public bool valid { get { return skeletonDataAsset != null; } }
	public Spine.AnimationState state { get { if (animationState == null) { Reset(); } return animationState; } }
	public Spine.Skeleton skeleton { get { if (skeletonInstance == null) { Reset(); } return skeletonInstance; } }

	public void Reset() {
		SkeletonDataAsset data = skeletonDataAsset ?? ScriptableObject.CreateInstance<SkeletonDataAsset>();
		animationState = new Spine.AnimationState(data);
		skeletonInstance = new Spine.Skeleton();
	}
	public void Update(float deltaTime) { state.Update(deltaTime); }
	void Update() { Update(Time.deltaTime); }
}

public class SkeletonUtilityBone : MonoBehaviour {
	public bool scale;
}

namespace Spine {
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);
	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

	public class Animation {
		internal readonly (float time, string name)[] events;
		public Animation(string name, float duration, params (float time, string name)[] events) {
			Name = name;
			Duration = duration;
			this.events = events;
		}
		public string Name { get; }
		public float Duration { get; }
	}

	public class EventData {
		public readonly string name;
		public EventData(string name) { this.name = name; }
		public string Name { get { return name; } }
	}
	public class Event {
		public Event(EventData data) { Data = data; }
		public EventData Data { get; }
		public override string ToString() { return Data.Name; }
	}

	public class TrackEntry {
		internal TrackEntry next;
		internal float lastTime = -1f, delay;
		public Animation Animation { get; internal set; }
		public bool Loop { get; internal set; }
		public float Time { get; internal set; }
		public override string ToString() { return Animation.Name; }
	}

	/// <summary>Tracks of entries: Start when an entry begins, Event as play passes a timeline event, Complete at
	/// each loop end with the count, End when an entry is replaced or cleared or a one-shot with nothing queued has
	/// played out (GetCurrent still gives it during End).</summary>
	public class AnimationState {
		readonly SkeletonDataAsset data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public event StartEndDelegate Start, End;
		public event CompleteDelegate Complete;
		public event EventDelegate Event;

		public AnimationState(SkeletonDataAsset data) { this.data = data; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			var entry = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop };
			SetCurrent(trackIndex, entry);
			return entry;
		}
		/// <summary>Queues after the track's last entry: a delay of 0 or less counts from that entry's end.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) {
			var entry = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop };
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null) {
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null) { last = last.next; }
			entry.delay = delay <= 0f ? delay + last.Animation.Duration : delay;
			last.next = entry;
			return entry;
		}
		public void ClearTrack(int trackIndex) {
			if (GetCurrent(trackIndex) == null) { return; }
			End?.Invoke(this, trackIndex);
			tracks[trackIndex] = null;
		}

		void SetCurrent(int index, TrackEntry entry) {
			while (tracks.Count <= index) { tracks.Add(null); }
			if (tracks[index] != null) { End?.Invoke(this, index); }
			tracks[index] = entry;
			Start?.Invoke(this, index);
		}

		public void Update(float delta) {
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry current = tracks[i];
				if (current == null) { continue; }
				float last = current.lastTime, now = current.Time + delta, end = current.Animation.Duration;
				current.Time = now;
				current.lastTime = now;
				FireEvents(i, current, last, now);
				bool completed = current.Loop ? (int)(now / end) > (int)(Mathf.Max(last, 0f) / end) : last < end && now >= end;
				if (end > 0f && completed) {
					Complete?.Invoke(this, i, (int)(now / end));
				}
				if (tracks[i] != current) { continue; }
				if (current.next != null && now >= current.next.delay) {
					TrackEntry next = current.next;
					next.Time = now - next.delay;
					SetCurrent(i, next);
				} else if (current.next == null && !current.Loop && now >= end) {
					ClearTrack(i);
				}
			}
		}
		void FireEvents(int index, TrackEntry entry, float from, float to) {
			float d = entry.Animation.Duration;
			int first = d > 0f && entry.Loop ? (int)Mathf.Max(0f, from / d) : 0;
			int lastPeriod = d > 0f && entry.Loop ? (int)(to / d) : 0;
			for (int k = first; k <= lastPeriod; k++) {
				foreach (var e in entry.Animation.events) {
					float at = k * d + e.time;
					if (at > from && at <= to && tracks[index] == entry) { Event?.Invoke(this, index, new Event(new EventData(e.name))); }
				}
			}
		}
	}

	public class Skin {
		public Skin(string name) { Name = name; }
		public string Name { get; }
	}

	public class Skeleton {
		/// <summary>The host's: the attachment shown in each slot (null: emptied).</summary>
		public readonly Dictionary<string, string> attachments = new Dictionary<string, string>();
		public Skin Skin { get; private set; }
		public void SetAttachment(string slotName, string attachmentName) { attachments[slotName] = attachmentName; }
		public void SetSkin(string skinName) { Skin = new Skin(skinName); }
	}
}
