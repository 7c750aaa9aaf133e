/*
 * Plays a shot effect at an offset picked by the equipped gun: tShot stretches open and shut along
 * x, then smoke grows, rises and fades before the object returns to tParent and deactivates.
 * OnEnable resets the transform, flash scale and smoke and starts ShotOn, which detaches the
 * object and launches SmokeOn; only SmokeOn disables it.
 */
using UnityEngine;
using System.Collections;

public class ShotEffect : MonoBehaviour 
{
	public Transform tShot;

	public GameObject go_Smoke;
	public tk2dSprite[] spr_Smoke;

	public Transform tParent;


	//초기 이펙트 포지션 값들    // 타입에따라 결정됨
	public Vector3 type_1 = new Vector3(8.0f, 10.0f, 0.0f);
	public Vector3 type_2;
	public Vector3 type_3;
	public Vector3 type_4;
	public Vector3 type_5;

	Vector3 EffectInitPosition;
	Vector3 smokeInitPosition = new Vector3(5.0f, 0.0f, -1.0f);

	Vector3 shotScale;

    public Spine.Unity.SkeletonAnimation ShotGunSpine;
	void Awake()
	{
		shotScale = new Vector3 (0, 1, 1);


		// The offset is chosen once, in Awake; any text other than gun01 to gun04 uses type_5.
		string currentGun = CharacterItem.GetGunData ().Descryption();

		if(currentGun == "gun01")
		{
			EffectInitPosition = type_1;
		}
		else if(currentGun == "gun02")
		{
			EffectInitPosition = type_2;
		}
        else if (currentGun == "gun03")
		{
			EffectInitPosition = type_3;
		}
        else if (currentGun == "gun04")
		{
			EffectInitPosition = type_4;
		}
        else
		{
			EffectInitPosition = type_5;
        }
	}

	void OnEnable()
	{		
		iTween.Stop (go_Smoke);
		StopAllCoroutines ();

		// The object is reattached before positioning so EffectInitPosition is measured from
		// tParent.
		transform.parent = tParent;
		transform.localPosition = EffectInitPosition;
		transform.localScale = Vector3.one;

		tShot.localScale = shotScale;

		for (int a = 0; a < spr_Smoke.Length; a++) 
		{
			spr_Smoke [a].color = Color.clear;
		}

		go_Smoke.transform.localScale = Vector3.one;
		go_Smoke.transform.localPosition = smokeInitPosition;


		OnShotEffect ();
	}

	void OnShotEffect()
	{
		StartCoroutine ("ShotOn");
	}

	IEnumerator ShotOn()
	{
		// Once detached, the effect stays where it spawned while tParent moves.
		this.transform.parent = null;
		yield return null;

		float fTimer = 0;
		while (shotScale.x < 1) 
		{
			// At 10 per second the flash opens in about 0.1 s, six frames at 60 fps; Mathf.Lerp
			// clamps, so x ends exactly at 1.
			fTimer += Time.deltaTime * 10.0f;
			shotScale.x = Mathf.Lerp (0.0f, 1.0f, fTimer);
			tShot.localScale = shotScale;
			yield return null;
		}

		StartCoroutine ("SmokeOn");

		fTimer = 0;
		while (shotScale.x > 0) 
		{
			fTimer += Time.deltaTime * 10.0f;
			shotScale.x = Mathf.Lerp (1.0f, 0.0f, fTimer);
			tShot.localScale = shotScale;
			yield return null;
		}

	}



	IEnumerator SmokeOn()
	{
		yield return null;

		iTween.ScaleFrom(go_Smoke, iTween.Hash("x",0.1f,"y",0.1f, "time",0.5f));
		iTween.MoveTo (go_Smoke, iTween.Hash ("y", 3f, "time", 1f, "islocal", true));

		float fTimer = 0;

		while (fTimer < 1) 
		{
			fTimer += Time.deltaTime;	

			for (int a = 0; a < spr_Smoke.Length; a++) 
			{
				spr_Smoke [a].color = Color.Lerp (Color.white, Color.clear, fTimer);
			}

			yield return null;
		}

		this.transform.parent = tParent;
		this.gameObject.SetActive (false);
	}
}
