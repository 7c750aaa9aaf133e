// Stand-in for SmoothMoves' BoneAnimation: clips with lengths (the host adds them), Play / isPlaying, the
// indexer's AnimationState and mesh colour. Nothing is drawn, so a texture swap shows nothing, and no clip
// has trigger events, so the registered trigger delegates are never called.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class UserTriggerEvent
	{
		public string tag;
	}

	public class ColliderTriggerEvent
	{
		public enum TRIGGER_TYPE { ENTER }
		public string tag;
		public TRIGGER_TYPE triggerType;
		public Collider otherCollider;
	}

	public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);
	public delegate void ColliderTriggerDelegate(ColliderTriggerEvent triggerEvent);

	public class BoneAnimation : MonoBehaviour
	{
		/// <summary>Length in seconds of each clip by name (the host adds them).</summary>
		public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
		public Color mMeshColor = Color.white;
		public bool updateColors;

		string clip;
		float time;

		public bool isPlaying { get { return clip != null; } }

		public AnimationState this[string name]
		{
			get { float length; return clipLengths.TryGetValue(name, out length) ? new AnimationState(length) : null; }
		}

		public void Play(string animationName)
		{
			if (!clipLengths.ContainsKey(animationName)) { Debug.LogWarning("BoneAnimation: no clip named " + animationName); return; }
			clip = animationName;
			time = 0f;
		}

		public void Update()
		{
			if (clip == null) return;
			time += Time.deltaTime;
			if (time >= clipLengths[clip]) clip = null;
		}

		public void SwapBoneTexture(string boneName, string originalAtlasName, string originalTextureName, string newAtlasName, string newTextureName) { }

		public void RegisterUserTriggerDelegate(UserTriggerDelegate userTriggerDelegate) { }
		public void RegisterColliderTriggerDelegate(ColliderTriggerDelegate colliderTriggerDelegate) { }
	}
}
