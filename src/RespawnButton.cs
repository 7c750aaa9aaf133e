/*
 * Runs one unit-spawn button in battle. On enable it either locks the button until a stage is
 * reached, or shows the unit's level, shortens the refill delay by that level and sets up a sound
 * source. Each fixed step it dims or lights the button by comparing the shared PointTimer points
 * with the unit's cost; healer and franken buttons also need their PlayerRespawner count to be
 * zero. A click or number key spends the cost, spawns through PlayerRespawner, empties the gauge
 * and starts WaitForDelay, which refills it over fDelay seconds of game time. LateUpdate drives
 * tutorial hints for the unit that matches stages 1 to 5.
 */
using UnityEngine;
using System.Collections;

public class RespawnButton : MonoBehaviour 
{
	/// <summary>
	/// Refill gauge running from 0 to 1; a spawn needs it at exactly 1, and every spawn path resets
	/// it to 0.
	/// </summary>
	public UIProgressBar pgb_Gauge;
	public UIEventListener btn_Gauge;

	/// <summary>
	/// Unit cost: written to txt_Point, compared with PointTimer.GetPoint each fixed step, and
	/// spent with PointTimer.UsePoint after a spawn.
	/// </summary>
	public int iPoint;
	/// <summary>
	/// Seconds of game-state time the gauge takes to refill, which WaitForDelay divides by;
	/// OnEnable lowers it according to the unit level.
	/// </summary>
	public float fDelay;
	public TYPE type;
	/// <summary>
	/// The order of these members indexes sUnitType and drives the switches below, so adding or
	/// reordering members must keep that array in step.
	/// </summary>
	public enum TYPE
	{
		dog,
		mummy,
		archer,
		healer,
		franken,
	}
	public UILabel txt_Point;
	public UILabel txt_Level;
	public UILabel txt_LOCK;
	/// <summary>
	/// Stage needed to unlock the button; OnEnable compares the current stage against this value
	/// minus one.
	/// </summary>
	public int iLockLevel;
	/// <summary>
	/// Indexed by (int)type, so it holds one entry per TYPE member in the same order; each entry is
	/// passed to CharacterStats.GetLevel as it stands.
	/// </summary>
	string[] sUnitType = { ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1" };

	public AudioClip[] clip_Respawn;
	AudioSource source_Effect;

	public GameObject Black;
	public GameObject Full;

	/// <summary>
	/// Its local x scale doubles as a ready marker: FixedUpdate sets 1 when lit and 0.9 when
	/// dimmed, and plays the ready effect only when it finds a scale other than 1.
	/// </summary>
	public TweenScale twScale;
	public GameObject Message;
	public GameObject Hand;
	void OnEnable()
	{
		txt_Point.text = iPoint.ToString();
		txt_Point.color = Color.gray;
		Full.SetActive (false);
		// Locked while stage < iLockLevel - 1; for example, with iLockLevel 3, stage 1 stays
		// locked (1 < 2) and stage 2 unlocks.
		if(int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) < iLockLevel - 1)
		{
			txt_LOCK.text = string.Format(Localization.Get ("WAVE_CAN"), iLockLevel);
			txt_Level.text = string.Empty;
		}
		else
		{
			// The click handler is attached only in this branch, so a locked button gets none and
			// its lock label stays active.
			btn_Gauge.onClick = Respawn;
			// The stored level is shown plus one, so a stored 0 displays as Lv.1.
			txt_Level.text = "Lv."+ (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1).ToString();
			switch (type) {
			case TYPE.dog :
				// fDelay is changed in place, so each enable subtracts from whatever value is
				// left. Dog example: stored level 2 gives (2 + 1) * 0.1 = 0.3 seconds off; the
				// other types take 0.2 per level, so 0.6 seconds.
				fDelay -= (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1) * 0.1f;
				break;
			case TYPE.mummy :
			case TYPE.archer :
			case TYPE.healer :
			case TYPE.franken :
				fDelay -= (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1) * 0.2f;
				break;
			}
			// Reuses the AudioSource added on an earlier enable instead of adding a second
			// component.
			if(source_Effect == null)
			{
				source_Effect = gameObject.AddComponent<AudioSource>();
			}
			source_Effect.playOnAwake = false;
			VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
			txt_LOCK.gameObject.SetActive(false);
		}
	}
	void OnDisable()
	{
		// Unregisters the source that OnEnable registered with VolumeManager.
		VolumeManager.RemoveVolumeController (source_Effect, SOUNDTYPE.SOUND);
	}

	//튜토리얼 관련
	void LateUpdate()
	{
		// Runs every frame and reapplies the same state. Tutorial state 23 shows the hand and
		// prompt for the matching pair only: dog on stage 1, mummy 2, archer 3, franken 4, healer
		// 5.
		if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 23) 
		{
			if (type == TYPE.dog) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "1") 
				{
					Hand.SetActive (true);
					Message.SetActive (true);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_UNIT6");
				}
			} 
			else if (type == TYPE.mummy) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "2") 
				{
					Hand.SetActive (true);
					Message.SetActive (true);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_UNIT7");
				}
			} 
			else if (type == TYPE.archer) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "3") 
				{
					Hand.SetActive (true);
					Message.SetActive (true);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_UNIT8");
				}
			} 
			else if (type == TYPE.franken) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "4") 
				{
					Hand.SetActive (true);
					Message.SetActive (true);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_UNIT9");
				}
			} 
			else if (type == TYPE.healer) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "5") 
				{
					Hand.SetActive (true);
					Message.SetActive (true);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_UNIT10");
				}
			} 
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 25) 
		{
			// State 25 hides the hand for the same unit-and-stage pairs and swaps the prompt for
			// follow-up talk text.
			if (type == TYPE.dog) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "1") 
				{
					Hand.SetActive (false);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_TALK12");
				}
			} 
			else if (type == TYPE.mummy) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "2") 
				{
					Hand.SetActive (false);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_TALK13");
				}
			} 
			else if (type == TYPE.archer) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "3") 
				{
					Hand.SetActive (false);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_TALK14");
				}
			} 
			else if (type == TYPE.franken) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "4") 
				{
					Hand.SetActive (false);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_TALK15");
				}
			} 
			else if (type == TYPE.healer) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "5") 
				{
					Hand.SetActive (false);
					Message.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("TUTORIAL_TALK16");
				}
			} 
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 29) 
		{
			// State 29 hides the message for every button type.
			Message.SetActive (false);
		}
	}
	void FixedUpdate()
	{
		// A locked button keeps its label visible, so it skips all gauge and point handling.
		if (txt_LOCK.gameObject.activeSelf) {
			return;
		}
		// Outside the game state the button keeps its current look.
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game) {
			return;
		}
		// Needs strictly more points than the cost: with iPoint 30, 30 points stays dimmed and 31
		// lights the button.
		if (PointTimer.GetPoint () > iPoint) 
		{
			if (type == TYPE.healer) 
			{
				// Healers can be spawned only while PlayerRespawner reports none; otherwise the
				// button is dimmed even with enough points.
				if (PlayerRespawner.GetHealerCount () == 0) 
				{ 
					Black.SetActive (false);
					Full.SetActive (true);
					// Fires the ready sound and particles only on a change from dimmed (scale 0.9)
					// to lit, with the gauge full and the spawn child still inactive; the scale
					// set just after it stops a repeat on the next step.
					if (twScale.transform.localScale.x != 1 && pgb_Gauge.value == 1 && !transform.Find("spawn").gameObject.activeSelf) 
					{
						transform.Find ("spawn").gameObject.SetActive(true);
						MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.COOL);
						transform.Find ("spawn").GetComponent<ParticleSystem>().Play ();
					}
					twScale.transform.localScale = Vector3.one;
					btn_Gauge.enabled = true;
					txt_Point.color = Color.white;
				}
				else 
				{
					Black.SetActive (true);
					Full.SetActive (false);
					twScale.transform.localScale = Vector3.one*0.9f;
					btn_Gauge.enabled = false;
					txt_Point.color = Color.gray;
				}
			} 
			else if (type == TYPE.franken) 
			{
				if (PlayerRespawner.GetFrankenCount () == 0) 
				{
					btn_Gauge.enabled = true;
					Black.SetActive (false);
					Full.SetActive (true);
					if (twScale.transform.localScale.x != 1 && pgb_Gauge.value == 1 && !transform.Find("spawn").gameObject.activeSelf) 
					{
						transform.Find ("spawn").gameObject.SetActive(true);
						MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.COOL);
						transform.Find ("spawn").GetComponent<ParticleSystem>().Play ();
					}
					twScale.transform.localScale = Vector3.one;
					txt_Point.color = Color.white;
				}
				else 
				{
					btn_Gauge.enabled = false;
					Black.SetActive (true);
					Full.SetActive (false);
					twScale.transform.localScale = Vector3.one*0.9f;
					txt_Point.color = Color.gray;
				}
			}
			else 
			{
				btn_Gauge.enabled = true;
				Black.SetActive (false);
				Full.SetActive (true);
				if (twScale.transform.localScale.x != 1 && pgb_Gauge.value == 1 && !transform.Find("spawn").gameObject.activeSelf) 
				{
					transform.Find ("spawn").gameObject.SetActive(true);
					MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.COOL);
					transform.Find ("spawn").GetComponent<ParticleSystem>().Play ();
				}
				twScale.transform.localScale = Vector3.one;
				txt_Point.color = Color.white;
			}
		} 
		else 
		{
			// Too few points: dim the button, block clicks and shrink it to 0.9 so the next lit
			// step can play the ready effect.
			btn_Gauge.enabled = false;
			Black.SetActive (true);
			Full.SetActive (false);
			twScale.transform.localScale = Vector3.one*0.9f;
			txt_Point.color = Color.gray;
		}
	}

	void Respawn(GameObject go)
	{
		// Black is off only while FixedUpdate has found enough points, and WaitForDelay turns it
		// back on during refill, so this check covers both cost and cooldown.
		if (pgb_Gauge.value == 1 && !Black.activeSelf) 
		{
			int iStage = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()));
			// Before tutorial state 23, spawning is blocked on every stage below 6.
			if (iStage < 6 && MonoSingleton<GameDataManager>.inst.Tutorial_State < 23) 
			{
				return;
			}

			// During state 23, stages 1 to 5 accept only their tutorial unit, the same pairing
			// LateUpdate uses; other stages accept any type.
			if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 23) 
			{
				if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "1") 
				{
					if (type != TYPE.dog) 
					{
						return;
					}
				} 
				else if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "2") 
				{
					if (type != TYPE.mummy) 
					{
						return;
					}
				} 
				else if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "3") 
				{
					if (type != TYPE.archer) 
					{
						return;
					}
				} 
				else if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "4") 
				{
					if (type != TYPE.franken) 
					{
						return;
					}
				} 
				else if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage ()) == "5") 
				{
					if (type != TYPE.healer) 
					{
						return;
					}
				} 
			}

			// Emptying the gauge and disabling the button before the spawn stops a second click
			// from spawning again before WaitForDelay starts.
			pgb_Gauge.value = 0;
			SoundPlayManager.playClip (source_Effect, clip_Respawn [Random.Range (0, clip_Respawn.Length)]);
			btn_Gauge.enabled = false;
			switch (type) {
			case TYPE.dog:
				PlayerRespawner.DogRespawn ();
				break;
			case TYPE.mummy:
				PlayerRespawner.MummyRespawn ();
				break;
			case TYPE.archer:
				PlayerRespawner.ArcherRespawn ();
				break;
			case TYPE.healer:
				PlayerRespawner.HealerRespawn ();
				break;
			case TYPE.franken:
				PlayerRespawner.FrankenRespawn ();
				break;
			}
			// A successful tutorial spawn moves the tutorial from 23 to 24.
			if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 23) 
			{
				MonoSingleton<GameDataManager>.inst.Tutorial_State = 24;
			}
			// Points are spent after the spawn, and the refill starts last so it begins from the
			// zeroed gauge.
			PointTimer.UsePoint (iPoint);
			StartCoroutine (WaitForDelay ());
		}
	}
    void Update()
    {
        // Keyboard shortcuts repeat the spawn steps of Respawn but skip its stage and tutorial
        // checks and never change the tutorial state.
        if (Input.GetKeyDown(KeyCode.Alpha1) && type == TYPE.dog && pgb_Gauge.value == 1 && !Black.activeSelf)
        {
            pgb_Gauge.value = 0;
            SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
            btn_Gauge.enabled = false;
            PlayerRespawner.DogRespawn();
            PointTimer.UsePoint(iPoint);
            StartCoroutine(WaitForDelay());
        }

        if (Input.GetKeyDown(KeyCode.Alpha2) && type == TYPE.mummy && pgb_Gauge.value == 1 && !Black.activeSelf)
        {
            pgb_Gauge.value = 0;
            SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
            btn_Gauge.enabled = false;
            PlayerRespawner.MummyRespawn();
            PointTimer.UsePoint(iPoint);
            StartCoroutine(WaitForDelay());
        }

        if (Input.GetKeyDown(KeyCode.Alpha3) && type == TYPE.archer && pgb_Gauge.value == 1 && !Black.activeSelf)
        {
            pgb_Gauge.value = 0;
            SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
            btn_Gauge.enabled = false;
            PlayerRespawner.ArcherRespawn();
            PointTimer.UsePoint(iPoint);
            StartCoroutine(WaitForDelay());
        }

        // Key 4 maps to franken and key 5 to healer, which differs from the enum order.
        if (Input.GetKeyDown(KeyCode.Alpha4) && type == TYPE.franken && pgb_Gauge.value == 1 && !Black.activeSelf)
        {
            pgb_Gauge.value = 0;
            SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
            btn_Gauge.enabled = false;
            PlayerRespawner.FrankenRespawn();
            PointTimer.UsePoint(iPoint);
            StartCoroutine(WaitForDelay());
        }

        if (Input.GetKeyDown(KeyCode.Alpha5) && type == TYPE.healer && pgb_Gauge.value == 1 && !Black.activeSelf)
        {
            pgb_Gauge.value = 0;
            SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
            btn_Gauge.enabled = false;
            PlayerRespawner.HealerRespawn();
            PointTimer.UsePoint(iPoint);
            StartCoroutine(WaitForDelay());
        }
    }
	IEnumerator WaitForDelay()
	{
		// The loop advances only during the game state; in any other state it just waits a frame,
		// which pauses the refill.
		while (pgb_Gauge.value < 1) 
		{
			if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game) 
			{
				yield return null;
				// Example: fDelay 4 with a deltaTime of 0.02 adds 0.005 per frame, so about 200
				// frames reach 1.
				pgb_Gauge.value += Time.deltaTime * 1 / fDelay;
				// Reasserted every frame because FixedUpdate may light the button while the gauge
				// is still filling.
				Black.SetActive (true);
				Full.SetActive (false);
				txt_Point.color = Color.gray;
				twScale.PlayReverse ();
			} 
			else 
			{
				yield return null;
			}
		}
		// After the refill the button turns white, grows back through the tween, and plays the
		// ready sound and particles.
		txt_Point.color = Color.white;
		twScale.PlayForward ();
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.COOL);
		transform.Find ("spawn").GetComponent<ParticleSystem>().Play ();
	}
}
