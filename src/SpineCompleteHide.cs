/*
 * Plays the skeleton's "animation" once on track 0 each time the object is enabled, and
 * deactivates the object when an animation completes.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SpineCompleteHide : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.GetComponent<SkeletonAnimation>().state.Complete += State_Complete;
	}

    void OnEnable()
    {
        GetComponent<SkeletonAnimation>().state.SetAnimation(0, "animation", false);
    }

    void State_Complete(Spine.TrackEntry trackEntry)
    {
        gameObject.SetActive(false);   
    }
}
