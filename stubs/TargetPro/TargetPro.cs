// Stand-in for TargetPro: a TargetTracker lists, each frame, the active and enabled Targetable objects on its
// target layers within `range` of it (distance in the x-y plane), nearest first.
using System.Collections.Generic;
using UnityEngine;

namespace TargetPro
{
	public struct Target
	{
		public Transform transform;
	}

	public class TargetList : List<Target> { }

	/// <summary>Marks an object that trackers can detect while it is enabled and active.</summary>
	public class Targetable : MonoBehaviour
	{
		internal static readonly List<Targetable> all = new List<Targetable>();
		public void OnEnable() { if (!all.Contains(this)) all.Add(this); }
		public void OnDisable() { all.Remove(this); }
	}

	public class TargetTracker : MonoBehaviour
	{
		public float range = 10f;
		/// <summary>Bit mask of the layers whose Targetables are tracked.</summary>
		public int targetLayers = -1;

		readonly TargetList mTargets = new TargetList();
		public TargetList targets { get { return mTargets; } }

		public void Update()
		{
			mTargets.Clear();
			Vector2 here = transform.position;
			var distances = new List<float>();
			Targetable.all.RemoveAll(t => t == null);
			foreach (Targetable t in Targetable.all)
			{
				if (!t.enabled || !t.gameObject.activeInHierarchy || (targetLayers & (1 << t.gameObject.layer)) == 0) continue;
				float d = Vector2.Distance(here, t.transform.position);
				if (d > range) continue;
				int i = distances.FindIndex(x => x > d);
				if (i < 0) i = distances.Count;
				distances.Insert(i, d);
				mTargets.Insert(i, new Target { transform = t.transform });
			}
		}

		public void OnDisable() { mTargets.Clear(); }
	}
}
