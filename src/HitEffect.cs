/*
 * Plays a hit clip at a random angle on each animator, choosing the enemy or player clip from
 * _type, and deactivates the object once the last animator finishes.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour 
{
	public enum type
	{
		player = 0,
		enemy = 1,
	}

	public type _type;
	public tk2dSpriteAnimator[] anim_Effect;

	public float fStart;
	public float fEnd;

	private Vector3 vEuler;

	private Transform tMyTrans;

	void OnEnable()
	{
		if (tMyTrans == null) 
		{
			tMyTrans = this.transform;
		}

		EffectOn ();
	}

	public void EffectOn()
	{
		for (int a = 0 ; a < anim_Effect.Length ; a++) 
		{
			vEuler.x = 0;
			vEuler.y = 0;
			// Float Random.Range can return either bound, so angles span fStart to fEnd inclusive.
			vEuler.z = Random.Range (fStart, fEnd);

			anim_Effect [a].Stop ();

			if (_type == type.enemy) 
			{
				anim_Effect [a].Play ("eHit");
			} 
			else 
			{
				anim_Effect [a].Play ("pHit");
			}

			anim_Effect [a].transform.rotation = Quaternion.Euler (vEuler);
		}

		// Needs at least one animator, and only the last one's completion ends the effect;
		// CompleteAnim removes this handler, so repeated enables do not stack subscriptions.
		anim_Effect [anim_Effect.Length - 1].AnimationCompleted += CompleteAnim;

	}

	void CompleteAnim(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		anim_Effect [anim_Effect.Length - 1].AnimationCompleted -= CompleteAnim;
		this.gameObject.SetActive (false);
	}
}
