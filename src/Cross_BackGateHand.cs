/*
 * Plays a hand attack: its position and scale tweens start on enable and rewind on disable, so
 * each activation begins fresh. A CapsuleCollider with CharacterData entering the trigger makes
 * the head play "att-2" once, receive KnockBack, and take PowerHit.
 */
using UnityEngine;

public class Cross_BackGateHand : MonoBehaviour {

	public TweenPosition tw_position;
	public TweenScale tw_scale;
	public Spine.Unity.SkeletonAnimation Head;
	void OnEnable()
	{
		tw_position.PlayForward ();
		tw_scale.PlayForward ();
	}

	void OnDisable()
	{
		tw_position.ResetToBeginning ();
		tw_scale.ResetToBeginning ();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.GetType () == typeof(CapsuleCollider)) {
			CharacterData cdata = other.GetComponent<CharacterData> ();
			if (cdata != null) {
				Debug.Log (" Trigger Enter  CharacterData?");
				Head.state.SetAnimation(0,"att-2", false);
				other.GetComponent<CharacterData> ().SendMessage ("KnockBack",SendMessageOptions.DontRequireReceiver);
				cdata.PowerHit ();

			}
		}
	}
	public void End()
	{
		// Zeroing fTime restarts the 5-second wait that Cross_BackTriggerIn checks before it shows
		// go_ROCK again.
		MonoSingleton<Cross_BackTriggerIn>.inst.fTime = 0;
		transform.parent.gameObject.SetActive (false);
	}
}
