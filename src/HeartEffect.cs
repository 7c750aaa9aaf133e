/*
 * Moves a sprite from InitLocalPosition to TargetPosition, fades it to transparent, then
 * deactivates it; each enable resets position and color and restarts the animation.
 */
using UnityEngine;
using System.Collections;

public class HeartEffect : MonoBehaviour 
{
	public Vector3 InitLocalPosition;
	public Vector3 TargetPosition;

	private Transform tMyTrans;

	private tk2dSprite sprite;

	private void Awake()
	{
		tMyTrans = this.transform;
		sprite = GetComponent<tk2dSprite> ();
	}

	void OnEnable ()
	{
		StopCoroutine ("OnEffect");

		tMyTrans.localPosition = InitLocalPosition;
		sprite.color = Color.white;
		StartCoroutine ("OnEffect");
	}

	IEnumerator OnEffect()
	{
		float Timer = 0;

		while (Timer < 1) 
		{
			yield return null;
			// At speed 3 the move takes about a third of a second; Lerp clamps, so a Timer above 1
			// stops at TargetPosition.
			Timer += Time.deltaTime * 3;
			tMyTrans.localPosition = Vector3.Lerp (InitLocalPosition, TargetPosition, Timer);
		}

		Timer = 0;

		while (Timer < 1) 
		{
			yield return null;
			// At half the move speed, the fade takes about two thirds of a second.
			Timer += Time.deltaTime * 1.5f;
			sprite.color = Color.Lerp (Color.white, Color.clear, Timer);
		}

		this.gameObject.SetActive (false);
	}
}
