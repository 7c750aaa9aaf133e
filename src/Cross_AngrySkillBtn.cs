/*
 * Runs an "angry" skill button whose charge is the PlayerPrefs counter "nDieCount". Start wires
 * the click handler, loads the player's CharData, and calls ValueCheck, which draws skulls, label
 * and gauge from that counter; any count of one or more fills the gauge. AngryAttack fires only
 * with a full gauge and no active effect: it places an overlay sprite over tParent, chooses a
 * variant from the counter, tweens the detached Spine effect, and zeroes the counter. The
 * AngryHideEvent coroutine then fades the effect out and reattaches it to tParent, which makes the
 * button usable again.
 */
using UnityEngine;
using System.Collections;

public class Cross_AngrySkillBtn : MonoSingleton<Cross_AngrySkillBtn> {
    // Use this for initialization
    void Start () {
		Btn_AngrySkill.onClick = AngryAttack;
		// 캐릭터 정보 불러오기.	
		mData = CharacterStats.GetCharacterData(MonoSingleton<GameInterface>.inst.managerPlayer.sCharID,int.Parse(CharacterStats.GetLevel(MonoSingleton<GameInterface>.inst.managerPlayer.sCharID).Descryption()));
		Debug.Log("PlayerPrefs.GetInt ?? : " + PlayerPrefs.GetInt("nDieCount",0));
		ValueCheck();
	}

    public string iDamage;
    public Transform tParent;

    private Vector3 vEndPosition, vStartPosition;
    public bool isKnockback;

    public CharData mData = new CharData();

    public Spine.Unity.SkeletonAnimation Spine_Angry;
    public TweenPosition tweenAngry;
    public UIProgressBar AngryGauge;
    public UIEventListener Btn_AngrySkill;
    public GameObject SkillOn;
    public UISprite[] SkelSprite;
    public UILabel Label_DieCount;
    public GameObject go_AngrySprite;
    public TweenColor AngrySprite;
    public Camera NGUICamera;
    public Cross_BirdEvent BirdEvent;

	public void ValueCheck()
	{	
		int nDieCount = PlayerPrefs.GetInt ("nDieCount",0);

		// Only a zero count clears the gauge here; any positive count fills it in the loop below.
		if (nDieCount == 0) {
			AngryGauge.value = nDieCount;

		}
		// All skulls are switched off first, so the number that end up lit matches the current
		// count.
		for (int i = 0; i < SkelSprite.Length; i++) {
			SkelSprite [i].spriteName = "angry_skull";
		}
		// Lights one skull per death, capped at three by the break: a count of 2 lights indices 0
		// and 1 and shows "2/3", and a count of 5 still shows "3/3". SkelSprite is indexed up to
		// 2.
		for (int i = 0; i < nDieCount; i++) {
			if (i > 2) {
				break;
			} else {
				SkelSprite [i].spriteName = "angry_skull_on";
				Label_DieCount.text = (i+1) + "/3";
				AngryGauge.value = 1f;
			}
		}

		// SkillOn and the optional TweenScale on this object show whether the skill is ready; the
		// null check allows the object to have no TweenScale.
		if (AngryGauge.value < 1f) {
			SkillOn.SetActive (false);
			if (GetComponent<TweenScale> () != null) {
				GetComponent<TweenScale> ().enabled = false;		
			}
		} else {

			SkillOn.SetActive (true);
			if (GetComponent<TweenScale> () != null) {
				GetComponent<TweenScale> ().enabled = true;
			}
		} 
	}

	public void AngryAttack(GameObject go)
	{
		if (AngryGauge.value < 1f) {
			//아직 충전중입니다.
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.LOCK_CLICK);
			return;
		} else {
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		}
		// While the effect is still active (until AngryHideEvent disables it), a click plays the
		// sound and does nothing else.
		if (!Spine_Angry.gameObject.activeSelf) {
			// tParent's world position is projected through the main camera and unprojected
			// through the NGUI camera, so the UI sprite lands over the character.
			Vector3 spritePos = Camera.main.WorldToScreenPoint (tParent.transform.position);
			go_AngrySprite.transform.position = NGUICamera.ScreenToWorldPoint (spritePos);
			go_AngrySprite.gameObject.SetActive (true);
			GetComponent<AudioSource> ().Play ();
			AngrySprite.ResetToBeginning ();
			AngrySprite.PlayForward ();
			SkillOn.SetActive (false);
			AngryGauge.value = 0;

			for (int i = 0; i < SkelSprite.Length; i++) {
				SkelSprite [i].spriteName = "angry_skull";
			}


			tweenAngry.ResetToBeginning ();
			Spine_Angry.transform.localPosition = new Vector3 (-8, -14f, 0f);
			// The effect is detached so its tween runs in world space without following tParent;
			// AngryHideEvent reattaches it.
			Spine_Angry.transform.parent = null;
			Spine_Angry.gameObject.SetActive (true);
			// Damage is a tenth of max HP by integer division, so 257 becomes "25".
			Spine_Angry.gameObject.GetComponent<Cross_AngrySkill> ().iDamage = (int.Parse (mData.dataMaxHP.Descryption ()) / 10).ToString ();

			// The counter is read before it is reset below. A count of 1 gives type 1 with
			// black-run and the bird event, 2 gives blue-run, and anything else gives type 3 with
			// red-run.
			int nCheck = PlayerPrefs.GetInt ("nDieCount",0);
			if (nCheck == 1) {
				Spine_Angry.gameObject.GetComponent<Cross_AngrySkill> ().TypeNum = 1;
				BirdEvent.transform.position = tParent.transform.position.pXY (5F, 5f);
				BirdEvent.gameObject.SetActive (true);

				BirdEvent.AngryBirdOn ();
				Spine_Angry.state.SetAnimation (0, "black-run", true);

			} else if (nCheck == 2) {
				Spine_Angry.gameObject.GetComponent<Cross_AngrySkill> ().TypeNum = 2;
				Spine_Angry.state.SetAnimation (0, "blue-run", true);
			} else {
				Spine_Angry.gameObject.GetComponent<Cross_AngrySkill> ().TypeNum = 3;
				Spine_Angry.state.SetAnimation (0, "red-run", true);
			}
			Debug.Log("  (int.Parse(mData.dataMaxHP.Descryption()) / 10).ToString(); : " + (int.Parse(mData.dataMaxHP.Descryption()) / 10).ToString());

			// Alpha is restored because the last AngryHideEvent left it at 0.
			Spine_Angry.skeleton.a = 1;
			vStartPosition = Spine_Angry.transform.position;
			vEndPosition = vStartPosition.pX (45F);
			tweenAngry.from = vStartPosition;
			tweenAngry.to = vEndPosition;
			tweenAngry.PlayForward ();
			Label_DieCount.text = "0/3";
			PlayerPrefs.SetInt ("nDieCount", 0);
			PlayerPrefs.Save ();
			StartCoroutine ("AngryHideEvent");
			if (GetComponent<TweenScale> () != null) {
				GetComponent<TweenScale> ().enabled = false;
			}
		}
	}


    /// <summary>
    /// Waits 0.8 s, then runs 35 steps 0.02 s apart with alpha set to 1 - i/34, going from 1 at i=0
    /// down to 0 at i=34.
    /// </summary>
    private IEnumerator AngryHideEvent()
	{
		yield return new WaitForSeconds (0.8F);
		for (int i = 0; i < 35; i++) {
			yield return new WaitForSeconds (0.02f);
			Spine_Angry.skeleton.a = 1 - ((float)i / 34);
		}
		Spine_Angry.gameObject.SetActive (false);
		go_AngrySprite.gameObject.SetActive (false);
		Spine_Angry.transform.parent = tParent;
	}
}
