// Stand-in for SmoothMoves' BoneAnimation: clips with lengths (the host adds them), Play / isPlaying, the
// indexer's AnimationState, mesh colour, recorded texture swaps, and the user / collider trigger delegates,
// which the host's clip events call through FireUserTrigger / FireColliderTrigger.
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
		public enum TRIGGER_TYPE { ENTER, STAY, EXIT }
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
		/// <summary>Texture swaps so far: bone name to "newAtlas/newTexture".</summary>
		public Dictionary<string, string> swappedTextures = new Dictionary<string, string>();
		public Color mMeshColor = Color.white;
		public bool updateColors;

		UserTriggerDelegate userTrigger;
		ColliderTriggerDelegate colliderTrigger;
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

		public void SwapBoneTexture(string boneName, string originalAtlasName, string originalTextureName, string newAtlasName, string newTextureName)
		{
			swappedTextures[boneName] = newAtlasName + "/" + newTextureName;
		}

		public void RegisterUserTriggerDelegate(UserTriggerDelegate userTriggerDelegate) { userTrigger += userTriggerDelegate; }
		public void RegisterColliderTriggerDelegate(ColliderTriggerDelegate colliderTriggerDelegate) { colliderTrigger += colliderTriggerDelegate; }

		/// <summary>Host hook: a clip's user trigger fires.</summary>
		public void FireUserTrigger(UserTriggerEvent e) { if (userTrigger != null) userTrigger(e); }
		/// <summary>Host hook: a clip's collider trigger fires.</summary>
		public void FireColliderTrigger(ColliderTriggerEvent e) { if (colliderTrigger != null) colliderTrigger(e); }
	}
}
