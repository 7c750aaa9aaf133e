/*
 * Drives the player character in a side-scrolling battle, covering movement, melee and gun
 * attacks, the shotgun skill, HP effects, death and the tutorial stages. Start rescales HP
 * regeneration by level, adds weapon damage to the base damage, hooks the Spine animation events
 * and chooses a tutorial mode from the current stage. WalkingLeft, WalkingRight and the keyboard
 * only set the isWalkL and isWalkR flags, and Update moves the character while a flag is set;
 * WalkEnd returns it to idle. When an attack or shot animation starts, SpineFindTarget schedules
 * the damage with Invoke, and the damage step resets a cooldown that Update counts down before it
 * picks the next attack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
using Spine.Unity;
using TargetPro;
using UnityEngine;
using UnityEngine.UI;

public class Player : CharacterData
{
	/// <summary>
	/// Direction of the walk in progress. Update only translates while this is idle or already
	/// matches the requested direction, so switching direction needs WalkEnd or a button press to
	/// reset it to idle first.
	/// </summary>
	public enum movestate
	{
		left,
		right,
		idle
	}

	public UIEventListener MoveLeft;

	public UIEventListener MoveRight;

	public Camera UICamera;

	public GameObject go_ShotEffect;

	public GameObject go_SkillShotGunEffect;

	/// <summary>
	/// Set by SkillShotGun from the skill data and kept in the same encoded string form as the
	/// mData fields. The shotgun hit adds it to arrow damage for every tracked target.
	/// </summary>
	private string ShotgunDamage;

	public TargetTracker tSkillTracker;

	public BloodEffect eff_Blood;

	public GameObject go_bloodPopup;

	public Transform go_ImmortalTimer;

	public GameObject Tutorial_Move;

	public GameObject Tutorial_Summon;

	public GameObject Shot_Attack;

	/// <summary>
	/// Auto-play flag that stays false until the first forward walk finds an enemy within 30 units
	/// ahead.
	/// </summary>
	private bool bFirstAttack = false;

	/// <summary>
	/// Set after each auto-play gun shot. While it is true, auto play walks left.
	/// </summary>
	private bool bBackStep = false;

	/// <summary>
	/// X position at the last auto-play shot. The backstep ends once the character is more than 5
	/// units left of it.
	/// </summary>
	private float fAutoBackStep_X = 0f;

	/// <summary>
	/// Set while the player holds a move button, meaning a non-null source. It suspends auto play's
	/// own walking decisions until the button is released.
	/// </summary>
	private bool bAutoStop = false;

	public Transform tf_EnemyMain;

	public AudioClip[] clipSkill;

	public AudioClip clip_Dying;

	/// <summary>
	/// Rescaled in place once in Start by character level, then used as the amount added on each
	/// HpRegeneration tick.
	/// </summary>
	public int iHpRegenPerSecondsInitValue;

	public float fHPGrownValue;

	private AudioSource source_Skill;

	private AudioSource source_Dying;

	private movestate moveState = movestate.idle;

	/// <summary>
	/// True from SkillShotGun until the delayed shotgun damage lands. While it is set, walking is
	/// blocked, WalkEnd does not reset the pose and isPossibleSkill refuses new skills.
	/// </summary>
	private bool isShotGun;

	private string currentSwordWeapon;

	public PlayerShot weapawn_Arrow;

	public TweenPosition[] Shotgun_bullet;

	public SkeletonAnimation ShotgunSpine;

	public GameObject go_ShotGun;

	/// <summary>
	/// Set to 1 on stage "0" for the movement tutorial and to 2 on stages "1" to "5" for the summon
	/// tutorial. It stays 0 on other stages, so Update applies no tutorial gate there.
	/// </summary>
	private int nTutorial_State;

	/// <summary>
	/// Filled by EnemyObjectSetting and null until then. Match and BackstepCheck return early while
	/// it is null.
	/// </summary>
	private GameObject[] go_enemyObject;

    /// <summary>
    /// Non-null while the dust coroutine runs. Every stop also clears it so that the next walk can
    /// start the coroutine again.
    /// </summary>
    private Coroutine coMoveDust;

    /// <summary>
    /// Hold-to-walk flags. Key presses, UI buttons or auto play set them, and Update moves the
    /// character each frame while one is set.
    /// </summary>
    private bool isWalkR;

    private bool isWalkL;

    public override void Start()
	{
		base.Start();
        // Regen = round(init * fHPGrownValue^(level - 1)). For example, init 10, growth 1.1 and
        // level 3 give 10 * 1.21 = 12.1, which rounds to 12. Level 1 leaves the value unchanged.
        iHpRegenPerSecondsInitValue = (int)Math.Round(iHpRegenPerSecondsInitValue * Math.Pow(fHPGrownValue, double.Parse(mData.dataLevel.Descryption()) - 1.0));
		// Builds SmoothMoves queued plays when no Spine skeleton is assigned, and Spine queued
		// plays otherwise.
		if (SpineBoneAnim == null)
		{
			attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
			shotNext = new QueuedPlay("Shot", "Idle", ANIMSTATE.delay);
			skillNext = new QueuedPlay("Skill", "Idle", ANIMSTATE.delay);
		}
		else
		{
			spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
			spineShotNext = new SpineQueuedPlay("Shot", "Idle", ANIMSTATE.delay);
			spineSkillNext = new SpineQueuedPlay("Skill", "Idle", ANIMSTATE.delay);
		}
		currentSwordWeapon = CharacterItem.GetSwordData().Descryption();
		boneAnim.SwapBoneTexture("Gun", "Ch", "gun01", "Ch", CharacterItem.GetGunData().Descryption());
		boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);
		// Each weapon's upgrade level is read from PlayerPrefs under the weapon's key, defaulting
		// to an encrypted "0". Negative levels are clamped to 0 before the weapon stats are looked
		// up.
		int gunLevel = int.Parse(PlayerPrefs.GetString(CharacterItem.GetGunData(), "0".Encryption()).Descryption());
		if (gunLevel < 0)
		{
			gunLevel = 0;
		}
		int swordLevel = int.Parse(PlayerPrefs.GetString(CharacterItem.GetSwordData(), "0".Encryption()).Descryption());
		if (swordLevel < 0)
		{
			swordLevel = 0;
		}
		WeaponDataArr gunWeapon = WeaponData.GetWeaponData(CharacterItem.GetGunData(), gunLevel);
		WeaponDataArr swordWeapon = WeaponData.GetWeaponData(CharacterItem.GetSwordData(), swordLevel);
		// Weapon damage is added to the base damage and stored back encrypted. For example, a base
		// attack of 20 with a sword damage of 15 stores "35".
		mData.dataAttackDamage = (int.Parse(mData.dataAttackDamage.Descryption()) + int.Parse(swordWeapon.damage.Descryption())).ToString().Encryption();
		mData.dataArrowDamage = (int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(gunWeapon.damage.Descryption())).ToString().Encryption();
		// When a Spine track starts, the animation name picks the attack type: "Attack" is melee
		// and the name FindSpineAnim gives for "Attack2" is a shot. Damage is applied later by the
		// Invoke calls in SpineFindTarget.
		SpineBoneAnim.state.Start += delegate(Spine.TrackEntry a)
		{
			if (SpineBoneAnim.AnimationName == "Attack")
			{
				SpineFindTarget(AttackType.Attack);
			}
			else if (SpineBoneAnim.AnimationName == FindSpineAnim("Attack2"))
			{
				SpineFindTarget(AttackType.Shot);
			}
		};
		// All dust puffs start hidden. The first puff's local offset becomes the home position
		// that every puff returns to.
		for (int i = 0; i < pf_Dust.Length; i++)
		{
			pf_Dust[i].gameObject.SetActive(false);
		}
		dustPosition = pf_Dust[0].transform.localPosition;
		for (int j = 0; j < pf_Dust.Length; j++)
		{
			SkeletonAnimation dust = pf_Dust[j];
			// When its animation completes, each puff is reparented to the character, moved back
			// to dustPosition and hidden. MoveDustShow only reuses inactive puffs, so this is what
			// frees the puff for the next step.
			dust.state.Complete += delegate(Spine.TrackEntry a)
			{
				dust.transform.parent = SpineBoneAnim.transform;
				dust.transform.localPosition = dustPosition;
				dust.gameObject.SetActive(false);
			};
		}
		if (MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "0")
		{
			nTutorial_State = 1;
		}
		else if (MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "1" || MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "2" || MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "3" || MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "4" || MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "5")
		{
			nTutorial_State = 2;
			// Stage number 1 to 5 selects the summon tutorial type and its nSetPoint value.
			int stage = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
			MonoSingleton<GameDataManager>.inst.Tutorial_Summon_Type = stage;
			switch (stage)
			{
			case 1:
				MonoSingleton<GameDataManager>.inst.nSetPoint = 10f;
				break;
			case 2:
				MonoSingleton<GameDataManager>.inst.nSetPoint = 15f;
				break;
			case 3:
				MonoSingleton<GameDataManager>.inst.nSetPoint = 20f;
				break;
			case 4:
				MonoSingleton<GameDataManager>.inst.nSetPoint = 65f;
				break;
			case 5:
				MonoSingleton<GameDataManager>.inst.nSetPoint = 40f;
				break;
			}
			// Started by name, so it can also be stopped by name.
			StartCoroutine("Enemy_Check");
		}
		// Resets the auto-play state so that auto play begins with the forward search.
		bFirstAttack = false;
		bBackStep = false;
		fAutoBackStep_X = 0f;
		bAutoStop = false;
	}

	/// <summary>
	/// Takes a snapshot of tf_EnemyMain's children at call time. Children added later are not
	/// included until this is called again.
	/// </summary>
	public void EnemyObjectSetting()
	{
		go_enemyObject = new GameObject[tf_EnemyMain.childCount];
		for (int i = 0; i < tf_EnemyMain.childCount; i++)
		{
			go_enemyObject[i] = tf_EnemyMain.GetChild(i).gameObject;
		}
	}

	/// <summary>
	/// Polls once per frame until the tracker holds at least one target, then sets Tutorial_State
	/// 26. That value is at or above 25, so Update no longer returns early at the summon-tutorial
	/// gate.
	/// </summary>
	private IEnumerator Enemy_Check()
	{
		while (tTracker.targets.Count < 1)
		{
			yield return null;
		}
		MonoSingleton<GameDataManager>.inst.Tutorial_State = 26;
	}

	public override void VoiceOn()
	{
		if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
		{
			SoundPlayManager.playClip(source_Skill, clipSkill[UnityEngine.Random.Range(0, clipSkill.Length)]);
		}
	}

	/// <summary>
	/// Only the first active enemy in go_enemyObject decides the result, because the loop returns
	/// on it either way. The result is true only below stage 20, at a distance strictly between 20
	/// and 30, and with the enemy to the right. For example, an enemy 25 units to the right gives
	/// true, and one 18 units away gives false.
	/// </summary>
	private bool Match()
	{
		if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) >= 20)
		{
			return false;
		}
		if (go_enemyObject == null)
		{
			return false;
		}
		foreach (GameObject enemy in go_enemyObject)
		{
			if (enemy.activeSelf)
			{
				if (Vector2.Distance(SpineBoneAnim.transform.position.sY(), enemy.transform.position.sY()) > 20f && Vector2.Distance(SpineBoneAnim.transform.position.sY(), enemy.transform.position.sY()) < 30f && SpineBoneAnim.transform.position.x < enemy.transform.position.x)
				{
					return true;
				}
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears both walk flags and returns to idle, the same path a key release takes.
	/// </summary>
	public void AutoEnd()
    {
        isWalkR = false;
        isWalkL = false;
		WalkEnd(null);
	}

	/// <summary>
	/// Distance bands use the first active enemy. At 23 units or less with the enemy to the right,
	/// the character walks left, and once it is already walking left it stops when the arrow
	/// cooldown has expired. Beyond 30 units it walks right when the arrow is ready. Between the
	/// bands, or with the enemy on the left, it stops a walk once the arrow is ready. If it is
	/// already idle, the loop moves on to the next active enemy.
	/// </summary>
	private void BackstepCheck()
	{
		if (go_enemyObject == null)
		{
			return;
		}
		foreach (GameObject enemy in go_enemyObject)
		{
			if (enemy.activeSelf)
			{
				if (Vector2.Distance(SpineBoneAnim.transform.position.sY(), enemy.transform.position.sY()) <= 23f)
				{
					if (SpineBoneAnim.transform.position.x < enemy.transform.position.x)
					{
						if (moveState != movestate.left)
						{
							WalkingRight(null, isPress: false);
							WalkingLeft(null, isPress: true);
						}
						else
						{
							if (fArrowdelayTime > 0f)
							{
								break;
							}
							WalkingRight(null, isPress: false);
							WalkingLeft(null, isPress: false);
							WalkEnd(null);
						}
						return;
					}
				}
				if (Vector2.Distance(SpineBoneAnim.transform.position.sY(), enemy.transform.position.sY()) > 30f)
				{
					if (fArrowdelayTime <= 0f && moveState != movestate.right)
					{
						WalkingLeft(null, isPress: false);
						WalkingRight(null, isPress: true);
					}
					break;
				}
				if (fArrowdelayTime > 0f)
				{
					break;
				}
				if (moveState != movestate.idle)
				{
					WalkingRight(null, isPress: false);
					WalkingLeft(null, isPress: false);
					WalkEnd(null);
					break;
				}
			}
		}
	}

	public override void OnEnable()
	{
		tTargetable.enabled = true;
		// The AudioSources are added only on the first enable, but the volume controllers are
		// registered on every enable.
		if (source_Skill == null)
		{
			source_Skill = base.gameObject.AddComponent<AudioSource>();
		}
		if (source_Dying == null)
		{
			source_Dying = base.gameObject.AddComponent<AudioSource>();
		}
		source_Dying.loop = true;
		source_Dying.playOnAwake = false;
		VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		VolumeManager.AddVolumeController(source_Skill, SOUNDTYPE.SOUND);
		VolumeManager.AddVolumeController(source_Dying, SOUNDTYPE.SOUND);
		// Keeps the current x and y and sets z to -10.
		respawnPosition.x = tMyTrans.position.x;
		respawnPosition.y = tMyTrans.position.y;
		respawnPosition.z = -10f;
		tMyTrans.position = respawnPosition;
		// SmoothMoves user triggers go to FindTarget and collider triggers go to AttackEnemy.
		boneAnim.RegisterUserTriggerDelegate(FindTarget);
		boneAnim.RegisterColliderTriggerDelegate(AttackEnemy);
		MonoSingleton<PlayerCheck>.inst.AddUnit(tMyTrans);
		MoveLeft.GetComponent<Collider>().enabled = true;
		MoveRight.GetComponent<Collider>().enabled = true;
		// The UI buttons pass their own GameObject as source, which WalkingLeft and WalkingRight
		// treat as player input that sets bAutoStop.
		MoveLeft.onPress = WalkingLeft;
		MoveRight.onPress = WalkingRight;
		// iHP holds the plain decimal form of the HP, which HpRegeneration reads with int.Parse.
		iHP = mData.dataMaxHP.Descryption();
		isShotGun = false;
		ngui_pgb_HP.value = 1f;
		pgb_HP.Value = 1f;
		tSkillTracker.gameObject.SetActive(false);
		// The enemy respawner's x becomes the right-hand walking limit.
		fDeadLine = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.respawnPosition.x;
		MonoSingleton<Cross_AngrySkillBtn>.inst.ValueCheck();
        state = ANIMSTATE.idle;
    }

    public override void OnDisable()
	{
		base.OnDisable();
		VolumeManager.RemoveVolumeController(source_Dying, SOUNDTYPE.SOUND);
		VolumeManager.RemoveVolumeController(source_Skill, SOUNDTYPE.SOUND);
	}

	/// <summary>
	/// Waits for the length of the current clip, then plays the queued next clip and sets the next
	/// state.
	/// </summary>
	public override IEnumerator WaitForQueued(QueuedPlay next)
	{
		float time = boneAnim[next.currentClipName].length;
		yield return new WaitForSeconds(time);
		boneAnim.Play(next.nextClipName);
		state = next.nextState;
	}

	public override void Update()
	{
		// The HP bar follows the character even while the game is paused.
		pgb_HP.transform.position = base.transform.position.sY(-2.5f);
		if (Time.timeScale == 0f)
		{
			return;
		}
		// Outside the game and ready states, and when not dying, a loss freezes the character and
		// any other state shows the win pose. Both return before any input is read.
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die && MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.ready)
		{
			if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
			{
				return;
			}
			state = ANIMSTATE.win;
			return;
		}
		else
		{
			if (MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "0" && MonoSingleton<GameDataManager>.inst.Tutorial_State == 0 && MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
			{
				Tutorial_Move.SetActive(true);
			}
			// The stage string must parse as an integer, since it is parsed every frame.
			int stage = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
			if (stage > 0 && stage < 6 && (MonoSingleton<GameDataManager>.inst.Tutorial_State == 0 || MonoSingleton<GameDataManager>.inst.Tutorial_State == 15) && MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
			{
				Tutorial_Summon.SetActive(true);
			}
		}

        // A and D and the arrow keys mirror the UI buttons, but they never touch bAutoStop or
        // moveState.
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            isWalkL = true;
        }
        else if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            isWalkL = false;
            WalkEnd(null);
        }

        if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            isWalkR = true;
        }
        else if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            isWalkR = false;
            WalkEnd(null);
        }

        // In the movement tutorial, state 0 teaches walking right, and passing local x 15 sets
        // state 1. State 3 teaches walking left at time scale 1.3, and dropping below local x 5
        // sets state 4 and pauses the game. While the prompt is visible and the state is below 7,
        // Update stops here, so no attacks happen.
        if (nTutorial_State == 1)
		{
			if (Tutorial_Move.activeSelf)
			{
				if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 3 && MonoSingleton<GameDataManager>.inst.Tutorial_State != 10)
				{
					if (isWalkL)
					{
						Time.timeScale = 1.3f;
						CancelInvoke("AttackSpineEnemy");
						if (coMoveDust == null)
						{
							coMoveDust = StartCoroutine("MoveDustShow");
						}
						if (tMyTrans.position.x < MonoSingleton<GameInterface>.inst.startingPoint + 5f)
						{
							return;
						}
						if (moveState == movestate.idle || moveState == movestate.left)
						{
							moveState = movestate.left;
							tMyTrans.localScale = new Vector3(-1f, 1f, 1f);
							tMyTrans.Translate(Vector3.left * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
							state = ANIMSTATE.walk;
							if (tMyTrans.localPosition.x < 5f)
							{
								MonoSingleton<GameDataManager>.inst.Tutorial_State = 4;
								Time.timeScale = 0f;
							}
						}
					}
				}
				if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 0 && isWalkR)
				{
					Tutorial_Move.transform.Find("Sprite").gameObject.SetActive(false);
					CancelInvoke("AttackSpineEnemy");
					if (coMoveDust == null)
					{
						coMoveDust = StartCoroutine("MoveDustShow");
					}
					if (tMyTrans.position.x > fDeadLine)
					{
						return;
					}
					if (moveState == movestate.idle || moveState == movestate.right)
					{
						moveState = movestate.right;
						tMyTrans.localScale = Vector3.one;
						tMyTrans.Translate(Vector3.right * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
						state = ANIMSTATE.walk;
						if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 0 && tMyTrans.localPosition.x > 15f)
						{
							MonoSingleton<GameDataManager>.inst.Tutorial_State = 1;
						}
					}
				}
				if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 7)
				{
					return;
				}
			}
			// State 16 resets all three skeletons to Idle once and moves to 19. From then on
			// Update stops here every frame.
			if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 16)
			{
				SpineBoneAnim.state.SetAnimation(0, "Idle", false);
				SpineBoneSword.state.SetAnimation(0, "Idle", false);
				SpineBoneGun.state.SetAnimation(0, "Idle", false);
				MonoSingleton<GameDataManager>.inst.Tutorial_State = 19;
			}
			if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 19)
			{
				return;
			}
		}
		// The summon tutorial holds all combat and movement until Tutorial_State reaches 25.
		if (nTutorial_State == 2 && MonoSingleton<GameDataManager>.inst.Tutorial_State < 25)
		{
			return;
		}
		// Death stops walking and dust, pins the character at diePosition and fades it out.
		if (_state == ANIMSTATE.die)
		{
            isWalkR = false;
            isWalkL = false;
            WalkEnd(null);
			StopCoroutine("MoveDustShow");
            coMoveDust = null;
			diePosition.x = tMyTrans.position.x;
			diePosition.y = tMyTrans.position.y;
			tMyTrans.position = diePosition;
			if (SpineBoneAnim == null)
			{
				if (!boneAnim.isPlaying)
				{
					boneAnim.updateColors = true;
					fDisAppearTime += Time.deltaTime * 0.1f;
					boneAnim.mMeshColor = Color.Lerp(boneAnim.mMeshColor, outColor, fDisAppearTime);
					if (boneAnim.mMeshColor.a <= 0.01f)
					{
						boneAnim.updateColors = false;
						base.gameObject.SetActive(false);
					}
				}
				return;
			}
			// The lerp factor grows every frame, so the fade speeds up. The gun and sword lerp
			// from the body's color so that they fade with it.
			fDisAppearTime += Time.deltaTime * 0.05f;
			SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
			SpineBoneGun.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
			SpineBoneSword.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
			// Once the body alpha reaches 0.01 or below, the fail and death counters are
			// incremented, the blood popup is shown and the character is deactivated.
			if (SpineBoneAnim.Skeleton.a <= 0.01f)
			{
				PlayerPrefs.SetInt("ContinueFail", PlayerPrefs.GetInt("ContinueFail", 0) + 1);
				go_bloodPopup.SetActive(true);
				base.gameObject.SetActive(false);
				PlayerPrefs.SetInt("nDieCount", PlayerPrefs.GetInt("nDieCount", 0) + 1);
				PlayerPrefs.SetInt("nMaxDieCount", PlayerPrefs.GetInt("nMaxDieCount", 0) + 1);
				PlayerPrefs.Save();
			}
			return;
		}
		else if (Match())
		{
			if (base.transform.localScale.x > 0f)
			{
				Shot_Attack.SetActive(true);
			}
			else
			{
				Shot_Attack.SetActive(false);
			}
		}
		else
		{
			Shot_Attack.SetActive(false);
		}
		if (MonoSingleton<_GameUIManager>.inst.isAuto)
		{
			// Left of local x 0, auto play hands off to AutoCheck and skips the rest of the frame.
			if (tMyTrans.localPosition.x < 0f)
			{
				MonoSingleton<_GameUIManager>.inst.AutoCheck(null);
				return;
			}
			if (!bAutoStop)
			{
				// Auto play first walks right until an enemy within 30 units to the right is
				// found, then alternates: after each gun shot it backs off more than 5 units from
				// the shot position, then stops once and stands still.
				if (!bFirstAttack)
				{
					// Requested again every frame while searching. A null source leaves bAutoStop
					// untouched.
					WalkingRight(null, isPress: true);
					foreach (GameObject enemy in go_enemyObject)
					{
						if (enemy.activeSelf && Vector2.Distance(SpineBoneAnim.transform.position.sY(), enemy.transform.position.sY()) <= 30f && SpineBoneAnim.transform.position.x < enemy.transform.position.x)
						{
							WalkingRight(null, isPress: false);
							WalkEnd(null);
							bFirstAttack = true;
							Debug.Log("Auto Forward stop");
							break;
						}
					}
				}
				else if (bBackStep)
				{
					WalkingLeft(null, isPress: true);
					if (fAutoBackStep_X - SpineBoneAnim.transform.position.x > 5f)
					{
						bBackStep = false;
					}
				}
				else if (!bBackStep && isWalkL)
				{
					// After a backstep finishes, a leftover left walk is cleared here. Because
					// isWalkL is false afterwards, this runs only once.
					WalkingLeft(null, isPress: false);
					WalkEnd(null);
				}
			}
        }

        if (isWalkL)
        {
            Debug.Log("adsasdasdadada");
            // Any walk cancels a pending melee hit that AttackSpineEnemy would deliver.
            CancelInvoke("AttackSpineEnemy");
            Debug.Log("adsasdasdadada9999999");
            if (coMoveDust == null)
            {
                coMoveDust = StartCoroutine("MoveDustShow");
            }
            // The dust starts even when a skill, death, pause, shotgun or non-game state blocks
            // the move itself.
            if (_state == ANIMSTATE.skill || _state == ANIMSTATE.die || Time.timeScale == 0f || isShotGun || MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
            {
                Debug.Log("adsasdasdadada66666666");
                return;
            }
            // Left walking stops 5 units right of the starting point.
            if (tMyTrans.position.x < MonoSingleton<GameInterface>.inst.startingPoint + 5f)
            {
                Debug.Log("adsasdasdadada1111111");
                return;
            }
            if (moveState == movestate.idle || moveState == movestate.left)
            {
                moveState = movestate.left;
                if (!MonoSingleton<_GameUIManager>.inst.isAuto)
                {
                    tMyTrans.localScale = new Vector3(-1f, 1f, 1f);
                }
                else
                {
                    // Auto play backs off while still facing right toward the enemy, unless the
                    // player's own press set bAutoStop.
                    tMyTrans.localScale = Vector3.one;
                    if (bAutoStop)
                    {
                        tMyTrans.localScale = new Vector3(-1f, 1f, 1f);
                    }
                }
                Debug.Log("adsasdasdadada444444");
                tMyTrans.Translate(Vector3.left * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
                Debug.Log("adsasdasdadada555555");
                state = ANIMSTATE.walk;
            }
            Shot_Attack.SetActive(false);
        }

        if (isWalkR)
        {
            CancelInvoke("AttackSpineEnemy");
            if (coMoveDust == null)
            {
                coMoveDust = StartCoroutine("MoveDustShow");
            }
            if (_state == ANIMSTATE.skill || _state == ANIMSTATE.die || Time.timeScale == 0f || isShotGun || MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
            {
                return;
            }
            // Right walking stops at fDeadLine.
            if (tMyTrans.position.x > fDeadLine)
            {
                return;
            }
            if (moveState == movestate.idle || moveState == movestate.right)
            {
                moveState = movestate.right;
                tMyTrans.localScale = Vector3.one;
                tMyTrans.Translate(Vector3.right * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
                state = ANIMSTATE.walk;
            }

        }
		// The cooldowns keep counting below zero. Only whether they are above zero matters.
		fAttackdelayTime -= Time.deltaTime;
		fArrowdelayTime -= Time.deltaTime;
		if (_state == ANIMSTATE.walk || _state == ANIMSTATE.skill)
		{
			return;
		}
		// Nothing happens until at least one of the two cooldowns has expired.
		if (fAttackdelayTime > 0f && fArrowdelayTime > 0f)
		{
			return;
		}
		if (tTracker.targets.Count > 0 && _state != ANIMSTATE.attack && _state != ANIMSTATE.shot)
		{
			tAttackTarget = CheckNearEnemy();
			// Only targets to the right are attacked. If the nearest target is on the left, the
			// character does nothing.
			if (tAttackTarget.position.x < tMyTrans.position.x)
			{
				return;
			}
			// Within 12 units, only melee is tried, so a cooling melee attack does not fall back
			// to a shot. For example, a target 8 units away with the attack cooldown at 0.2 gets
			// no attack that frame, while a target 15 units away gets a shot once the arrow
			// cooldown is ready.
			if (CheckNearCount())
			{
				if (fAttackdelayTime <= 0f)
				{
					state = ANIMSTATE.attack;
					if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 10)
					{
						MonoSingleton<GameDataManager>.inst.Tutorial_State = 11;
					}
				}
			}
			else if (fArrowdelayTime <= 0f)
			{
				state = ANIMSTATE.shot;
			}
		}
	}

	/// <summary>
	/// Outside the game state, this stops the dust and returns without changing the flags. A press
	/// from a UI button sets bAutoStop, cancels the right walk and resets moveState so that the
	/// left walk can start at once. Releasing the button clears the flag and calls WalkEnd.
	/// </summary>
	public void WalkingLeft(GameObject source, bool isPress)
	{
				GAMESTATE gameState = MonoSingleton<GameInterface>.inst.gameState;
		if (gameState != GAMESTATE.game)
		{
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
			return;
		}
		if (isPress)
		{
			if (source != null)
			{
				bAutoStop = true;
				isWalkR = false;
				moveState = movestate.idle;
				Debug.Log("Left Press AutoStop true");
			}
            isWalkL = true;

            return;
		}
		if (source != null)
		{
			Debug.Log("left press false");
			bAutoStop = false;
		}
        isWalkL = false;
        WalkEnd(null);
    }

	/// <summary>
	/// Mirrors WalkingLeft for the right direction.
	/// </summary>
	public void WalkingRight(GameObject source, bool isPress)
	{
		Debug.Log("WalkingRight isPress?????????????????? : " + isPress);
		GAMESTATE gameState = MonoSingleton<GameInterface>.inst.gameState;
		if (gameState != GAMESTATE.game)
		{
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
			return;
		}
		if (isPress)
		{
			if (source != null)
			{
				bAutoStop = true;
				isWalkL = false;
				moveState = movestate.idle;
				Debug.Log("Right Press AutoStop true");
			}
            isWalkR = true;

			return;
		}
		if (source != null)
		{
			Debug.Log("right press false");
			bAutoStop = false;
		}
        isWalkR = false;

        WalkEnd(null);
	}

	/// <summary>
	/// Always resets moveState and stops the dust. The facing and the idle animation are restored
	/// only when no skill, death or shotgun shot is in progress. If the other direction is still
	/// held, it resumes on the next frame because moveState is now idle.
	/// </summary>
	private void WalkEnd(GameObject source)
	{
		moveState = movestate.idle;
		StopCoroutine("MoveDustShow");
        coMoveDust = null;
		if (_state != ANIMSTATE.skill && _state != ANIMSTATE.die && !isShotGun)
		{
			tMyTrans.localScale = Vector3.one;
			state = ANIMSTATE.idle;
		}
	}

	/// <summary>
	/// Uses strict horizontal distance. A gap of 11.9 counts as near and 12 does not.
	/// </summary>
	private bool CheckNearCount()
	{
		if (Mathf.Abs(tAttackTarget.position.x - tMyTrans.position.x) < 12f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Handles SmoothMoves user events. "Shot" hits the single target and starts the arrow
	/// cooldown, or in shotgun mode hits every tracked target with arrow plus shotgun damage and
	/// clears the flag. "AttackStart" and "AttackEnd" swap the sword texture to its effect variant
	/// and back.
	/// </summary>
	public override void FindTarget(UserTriggerEvent userTriggerEvent)
	{
		if (userTriggerEvent.tag == "Shot")
		{
			if (!isShotGun)
			{
				SoundPlayManager.playClip(source_Effect, clip_Shot[UnityEngine.Random.Range(0, clip_Shot.Length)]);
				go_ShotEffect.SetActive(false);
				go_ShotEffect.SetActive(true);
				tAttackTarget.transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
				fArrowdelayTime = float.Parse(mData.dataShotdelayTime.Descryption(), System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				CameraMove.CameraScaleTween();
				for (int i = 0; i < tTracker.targets.Count; i++)
				{
					tTracker.targets[i].transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(ShotgunDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
				}
				isShotGun = false;
			}
		}
		else if (userTriggerEvent.tag == "Attack")
		{
			SoundPlayManager.playClip(source_Effect, clip_Attack[UnityEngine.Random.Range(0, clip_Attack.Length)]);
		}
		else if (userTriggerEvent.tag == "AttackStart")
		{
			boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon + "_effect");
		}
		else if (userTriggerEvent.tag == "AttackEnd")
		{
			boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);
		}
	}

	/// <summary>
	/// Puts the plain sword texture back if an attack is interrupted before its AttackEnd event.
	/// </summary>
	public override void ChangeAnim(ANIMSTATE pre, ANIMSTATE next)
	{
		if (pre == ANIMSTATE.attack)
		{
			boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);
		}
	}

	/// <summary>
	/// Only enter events from the "Attack" collider count, and only on a CapsuleCollider that is
	/// the current tAttackTarget. Any other collider is ignored.
	/// </summary>
	public override void AttackEnemy(ColliderTriggerEvent ColliderEvent)
	{
		if (ColliderEvent.tag == "Attack" && ColliderEvent.triggerType == ColliderTriggerEvent.TRIGGER_TYPE.ENTER)
		{
			if (ColliderEvent.otherCollider.GetType() != typeof(CapsuleCollider))
			{
			}
			else if (ColliderEvent.otherCollider.transform == tAttackTarget)
			{
				ColliderEvent.otherCollider.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
				ColliderEvent.otherCollider.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
				fAttackdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption(), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}

	public bool isPossibleSkill()
	{
		if (isShotGun)
		{
			return false;
		}
		return true;
	}

	public void SkillShotGun(ref SkillDataArr data)
	{
		// Works only while the body is fully opaque, which excludes a character fading out after
		// death.
		if (SpineBoneAnim.Skeleton.a >= 1f)
		{
			isShotGun = true;
			tMyTrans.localScale = Vector3.one;
			state = ANIMSTATE.idle;
			state = ANIMSTATE.shot;
			Debug.Log("data.damage? : " + data.damage.Descryption());
			// Stored here and used when DelayShotDamage or FindTarget lands the shotgun hit.
			ShotgunDamage = data.damage;
		}
	}

	public override void Hit(int damage)
	{
		base.Hit(damage);
		// Below 30% HP and above zero, the blood effect shows, in green for non-positive damage,
		// and the looping dying sound starts once. Otherwise the dying sound stops.
		if (ngui_pgb_HP.value < 0.3f && ngui_pgb_HP.value != 0f)
		{
			eff_Blood.gameObject.SetActive(true);
			pgb_HP.gameObject.SetActive(true);
			if (damage > 0)
			{
				eff_Blood.OnEffect(ngui_pgb_HP.value, isGreen: false);
			}
			else
			{
				eff_Blood.OnEffect(ngui_pgb_HP.value, isGreen: true);
			}
			if (!source_Dying.isPlaying)
			{
				SoundPlayManager.playClip(source_Dying, clip_Dying);
			}
		}
		else if (source_Dying.isPlaying)
		{
			source_Dying.Stop();
		}
		// If base.Hit left the character dying during play, the move buttons are disabled and the
		// game switches to lose.
		if (_state == ANIMSTATE.die && MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
		{
			MoveLeft.GetComponent<Collider>().enabled = false;
			MoveRight.GetComponent<Collider>().enabled = false;
			MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.lose;
		}
	}

	/// <summary>
	/// Every second, adds the regen amount, clamps it to max and updates the bar. For example, hp
	/// 95 with max 100 and regen 12 becomes 107, is clamped to 100 and sets the bar to 1.0.
	/// Recovering to 30% or more stops the dying sound.
	/// </summary>
	private IEnumerator HpRegeneration()
	{
		while (_state != ANIMSTATE.die)
		{
			yield return new WaitForSeconds(1f);
			int hp = int.Parse(iHP);
			int max = int.Parse(mData.dataMaxHP.Descryption());
			hp += iHpRegenPerSecondsInitValue;
			if (hp > max)
			{
				hp = max;
			}
			iHP = hp.ToString();
			ngui_pgb_HP.value = (float)hp / (float)max;
			if (ngui_pgb_HP.value >= 0.3f && source_Dying.isPlaying)
			{
				source_Dying.Stop();
			}
		}
	}

	public override void SpineFindTarget(AttackType attackType)
	{
		if (attackType == AttackType.Shot)
		{
			if (!isShotGun)
			{
				SoundPlayManager.playClip(source_Effect, clip_Shot[UnityEngine.Random.Range(0, clip_Shot.Length)]);
				// Turning the effect off and then on restarts it.
				go_ShotEffect.SetActive(false);
				go_ShotEffect.SetActive(true);
				weapawn_Arrow.gameObject.SetActive(true);
				weapawn_Arrow.Shot(tAttackTarget);
				if (MonoSingleton<_GameUIManager>.inst.isAuto)
				{
					Debug.Log("backstep start");
					bBackStep = true;
					// In auto mode, each normal shot starts a backstep measured from this x.
					fAutoBackStep_X = SpineBoneAnim.transform.position.x;
				}
			}
			else
			{
				GameObject shotGun = UnityEngine.Object.Instantiate(go_ShotGun);
				shotGun.SetActive(true);
			}
			// Damage lands 0.3 seconds later, and isShotGun is read at that time to choose between
			// a single hit and a spread hit.
			Invoke("DelayShotDamage", 0.3f);
		}
		else if (attackType == AttackType.Attack)
		{
			SoundPlayManager.playClip(source_Effect, clip_Attack[UnityEngine.Random.Range(0, clip_Attack.Length)]);
			// Melee damage lands 0.5 seconds later unless a walk cancels it first.
			Invoke("AttackSpineEnemy", 0.5f);
		}
	}

	private void DelayShotDamage()
	{
		if (!isShotGun)
		{
			tAttackTarget.transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
			tAttackTarget.transform.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
			fArrowdelayTime = float.Parse(mData.dataShotdelayTime.Descryption(), System.Globalization.CultureInfo.InvariantCulture);
			// In the tutorial, the first landed shot at state 7 advances to state 8 and pauses the
			// game.
			if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 7)
			{
				MonoSingleton<GameDataManager>.inst.Tutorial_State = 8;
				Time.timeScale = 0f;
			}
		}
		else
		{
			CameraMove.CameraScaleTween();
			go_SkillShotGunEffect.SetActive(false);
			go_SkillShotGunEffect.SetActive(true);
			for (int i = 0; i < tTracker.targets.Count; i++)
			{
				// Every tracked target takes arrow plus shotgun damage and knockback.
				tTracker.targets[i].transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(ShotgunDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
				tTracker.targets[i].transform.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
			}
			isShotGun = false;
		}
		Debug.Log("isShotGun ? : " + isShotGun);
	}

	public void AttackSpineEnemy()
	{
		// Hits whatever tAttackTarget is when the Invoke fires, then starts the melee cooldown.
		tAttackTarget.transform.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
		tAttackTarget.transform.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
		fAttackdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption(), System.Globalization.CultureInfo.InvariantCulture);
	}

	private IEnumerator MoveDustShow()
	{
		// Each inactive puff is activated once, 0.2 seconds apart; the loop runs until WalkEnd or
		// death stops the coroutine. While every puff is active, it waits a frame and looks again.
		while (true)
		{
			foreach (SkeletonAnimation dust in pf_Dust)
			{
				if (!dust.gameObject.activeSelf)
				{
					dust.gameObject.SetActive(true);
					// The puff is detached so it stays where it appeared while the character walks
					// on. Its Complete handler reattaches it.
					dust.transform.parent = null;
					dust.state.SetAnimation(0, "animation", false);
					// The step sound plays only while the sound volume is nonzero.
					if (VolumeManager.volume_SOUND != 0f)
					{
						dust.GetComponent<AudioSource>().Play();
					}
					yield return new WaitForSeconds(0.2f);
				}
			}
			yield return null;
		}
	}

	public void HideObject(GameObject go)
	{
		go.SetActive(false);
	}
}
