/*
 * An effect that repeatedly hits whatever its TargetTracker currently tracks. BirdOn converts a
 * screen position through the main camera, adjusts local Z with sZ(80) and starts EnemyHit;
 * AngryBirdOn starts EnemyHit wherever the object already sits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TargetPro;
public class Cross_BirdEvent : MonoBehaviour {

	public TargetTracker tTracker;
	public void BirdOn(Vector3 vPosition)
	{
		float fTime = 4.0F;
		gameObject.SetActive (true);
		gameObject.transform.position = Camera.main.ScreenToWorldPoint (vPosition);
		gameObject.transform.localPosition = gameObject.transform.localPosition.sZ (80);
		StartCoroutine ("EnemyHit", fTime + 1F);
	}
	public void AngryBirdOn()
	{
		float fTime = 4.0F;
		StartCoroutine ("EnemyHit", fTime + 1F);
	}

	/// <summary>
	/// Every 0.5 s sends Hit(1) and KnockBackBird to each current target. With _time 5, the loop
	/// runs ten times (timer 0 to 4.5), then clears the particles and disables the object.
	/// </summary>
	IEnumerator EnemyHit(float _time)
	{
		float timer = 0;
		while(timer < _time) 
		{
			yield return new WaitForSeconds (0.5f);
			for (int i = 0; i < tTracker.targets.Count; i++) {
				tTracker.targets [i].transform.SendMessage ("Hit", 1, SendMessageOptions.DontRequireReceiver);
				tTracker.targets [i].transform.SendMessage ("KnockBackBird", SendMessageOptions.DontRequireReceiver);	
			}
			timer += 0.5f;
		}

		GetComponent<ParticleSystem> ().Clear ();
		gameObject.SetActive (false);
	}

}
