// Stand-in for Spine (spine-csharp AnimationState / TrackEntry / Skeleton and spine-unity SkeletonAnimation):
// SetAnimation fires Start at once and Complete each time the animation's length has passed in scaled time
// (DefaultLength unless the host sets a length for the name in SkeletonAnimation.animationLengths).
using System.Collections.Generic;

namespace Spine
{
	public class TrackEntry
	{
		internal string name;
		internal bool loop;
		internal float length;
		internal float time;
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public event TrackEntryDelegate Start;
		public event TrackEntryDelegate Complete;

		internal readonly object owner;
		readonly Unity.SkeletonAnimation animation;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		internal AnimationState(Unity.SkeletonAnimation owner) { this.owner = animation = owner; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			float length;
			if (!animation.animationLengths.TryGetValue(animationName, out length)) length = Unity.SkeletonAnimation.DefaultLength;
			var entry = new TrackEntry { name = animationName, loop = loop, length = length };
			while (tracks.Count <= trackIndex) tracks.Add(null);
			tracks[trackIndex] = entry;
			if (Start != null) Start(entry);
			return entry;
		}

		internal TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		/// <summary>Advances every track; Complete fires once per update in which a run ends.</summary>
		internal void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry entry = tracks[i];
				if (entry == null || entry.time < 0f) continue;
				entry.time += delta;
				if (entry.time < entry.length) continue;
				entry.time = entry.loop && entry.length > 0f ? entry.time % entry.length : -1f;
				if (Complete != null) Complete(entry);
			}
		}
	}

	public class Skeleton
	{
		internal UnityEngine.Color color = UnityEngine.Color.white;
		internal readonly object owner;
		internal Skeleton(object owner) { this.owner = owner; }
		public float a { get { return color.a; } set { color.a = value; } }
	}
}

namespace Spine.Unity
{
	public class SkeletonRenderer : UnityEngine.MonoBehaviour
	{
		[System.NonSerialized] Skeleton mSkeleton;
		/// <summary>Created for this component on first use (a clone gets its own).</summary>
		public Skeleton skeleton { get { if (mSkeleton == null || !ReferenceEquals(mSkeleton.owner, this)) mSkeleton = new Skeleton(this); return mSkeleton; } }
		public Skeleton Skeleton { get { return skeleton; } }
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		public const float DefaultLength = 1f;
		/// <summary>Length in seconds of each animation by name (set by the host); others last DefaultLength.</summary>
		public Dictionary<string, float> animationLengths = new Dictionary<string, float>();

		[System.NonSerialized] AnimationState mState;
		public AnimationState state { get { if (mState == null || !ReferenceEquals(mState.owner, this)) mState = new AnimationState(this); return mState; } }

		/// <summary>Name of the animation on track 0.</summary>
		public string AnimationName { get { TrackEntry entry = state.GetCurrent(0); return entry == null ? null : entry.name; } }

		public void Update() { state.Update(UnityEngine.Time.deltaTime); }
	}

	public static class SkeletonExtensions
	{
		public static UnityEngine.Color GetColor(this Skeleton s) { return s.color; }
		public static void SetColor(this Skeleton skeleton, UnityEngine.Color color) { skeleton.color = color; }
	}
}
