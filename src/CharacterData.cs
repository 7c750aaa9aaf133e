using System.Collections;
using SmoothMoves;
using Spine.Unity;
using TargetPro;
using UnityEngine;

/// <summary>
/// Base of every fighter: the hero (Player), the summoned units and the wave enemies. It holds the stats and
/// the HP, plays the animation of each state, and runs the walk-and-fight loop of units and enemies (Player
/// replaces Update with its own controls).
/// </summary>
public class CharacterData : MonoBehaviour
{
    public enum ANIMSTATE
    {
        idle,
        walk,
        attack,
        shot,
        skill,
        delay,
        die,
        win
    }

    public enum AttackType
    {
        Attack,
        Shot
    }

    /// <summary>
    /// SmoothMoves: play currentClipName, then nextClipName, and go to nextState.
    /// </summary>
    public class QueuedPlay
    {
        public string currentClipName;
        public string nextClipName;
        public ANIMSTATE nextState;

        public QueuedPlay(string currentClipName, string nextClipName, ANIMSTATE nextState)
        {
            this.currentClipName = currentClipName;
            this.nextClipName = nextClipName;
            this.nextState = nextState;
        }
    }

    /// <summary>
    /// The same for a Spine rig, whose names go through FindSpineAnim.
    /// </summary>
    public class SpineQueuedPlay : QueuedPlay
    {
        public SpineQueuedPlay(string currentClipName, string nextClipName, ANIMSTATE nextState) : base(currentClipName, nextClipName, nextState)
        {
        }
    }

    /// <summary>
    /// Units and the hero: their id as CharacterStats keeps it (the hidden string of its table). Enemies: the
    /// plain enemy id of EnemyStats, which encrypts it; empty gives EnemyStats' default enemy.
    /// </summary>
    public string sCharID;

    public bool isEnemy;

    public CharData mData;

    /// <summary>
    /// HP as a plain number.
    /// </summary>
    public string iHP;

    /// <summary>
    /// World units per frame, as the hero moves.
    /// </summary>
    public float fMoveSpeed;

    /// <summary>
    /// Melee reach; a target farther away is shot when the fighter has arrow damage.
    /// </summary>
    public float fAttackRange = 5f;

    public float fKnockBack = 1f;

    /// <summary>
    /// Units stop here going right; enemies stop here going left and hit the castle.
    /// </summary>
    public float fDeadLine;

    public float fAttackdelayTime;

    public float fArrowdelayTime;

    public float fDisAppearTime;

    public Color outColor = new Color(1f, 1f, 1f, 0f);

    public Vector3 respawnPosition;

    public Vector3 diePosition;

    public Vector3 dustPosition;

    public Transform tMyTrans;

    public Transform tAttackTarget;

    public TargetTracker tTracker;

    public Targetable tTargetable;

    public BoneAnimation boneAnim;

    public SkeletonAnimation SpineBoneAnim;

    public SkeletonAnimation SpineBoneGun;

    public SkeletonAnimation SpineBoneSword;

    public SkeletonAnimation[] pf_Dust;

    public UIProgressBar ngui_pgb_HP;

    public tk2dUIProgressBar pgb_HP;

    public AudioClip[] clip_Attack;

    public AudioClip[] clip_Shot;

    /// <summary>
    /// Healers: the HealEffectController shown at each heal.
    /// </summary>
    public GameObject go_HealEffect;

    [HideInInspector]
    public AudioSource source_Effect;

    [HideInInspector]
    public bool isImmortal;

    [HideInInspector]
    public QueuedPlay attackNext, shotNext, skillNext;

    [HideInInspector]
    public SpineQueuedPlay spineAttackNext, spineShotNext, spineSkillNext;

    protected ANIMSTATE _state;

    private string sPoint;

    private static readonly string[] SpineNames = { "Idle", "Walk", "Attack", "Attack2", "skill", "Idle", "Death", "Win" };

    public ANIMSTATE state
    {
        get { return _state; }
        set
        {
            if (_state == value)
            {
                return;
            }
            ChangeAnim(_state, value);
            if (_state == ANIMSTATE.die)
            {
                Recolor();
            }
            _state = value;
            PlayAnim(value);
            if (value == ANIMSTATE.skill)
            {
                VoiceOn();
            }
        }
    }

    protected virtual void Awake()
    {
        if (tMyTrans == null)
        {
            tMyTrans = transform;
        }
        if (source_Effect == null)
        {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }
        source_Effect.playOnAwake = false;
        if (!isEnemy)
        {
            mData = CharacterStats.GetCharacterData(sCharID, int.Parse(CharacterStats.GetLevel(sCharID).Descryption()));
            return;
        }
        EnemyData enemy = EnemyStats.GetCharacterData(string.IsNullOrEmpty(sCharID) ? string.Empty : sCharID.Encryption());
        mData = new CharData();
        mData.dataMaxHP = enemy.dataMaxHP;
        mData.dataAttackDamage = enemy.dataAttackDamage;
        mData.dataArrowDamage = enemy.dataArrowDamage;
        mData.dataAttackdelayTime = enemy.dataAttackdelayTime;
        mData.dataShotdelayTime = enemy.dataAttackdelayTime;
        sPoint = enemy.dataPoint;
    }

    public virtual void Start()
    {
        spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
        spineShotNext = new SpineQueuedPlay("Shot", "Idle", ANIMSTATE.delay);
        spineSkillNext = new SpineQueuedPlay("Skill", "Idle", ANIMSTATE.delay);
        if (SpineBoneAnim != null)
        {
            SpineBoneAnim.state.Complete += SpineComplete;
        }
        // The hero hooks its own attack events; its HP regenerates while it lives.
        if (this is Player)
        {
            StartCoroutine("HpRegeneration");
        }
        else if (SpineBoneAnim != null)
        {
            SpineBoneAnim.state.Start += SpineStart;
        }
    }

    /// <summary>
    /// Units and enemies (Player has its own): full HP, ready to fight, on the list of units when allied.
    /// </summary>
    public virtual void OnEnable()
    {
        if (tTargetable != null)
        {
            tTargetable.enabled = true;
        }
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
        if (!isEnemy)
        {
            MonoSingleton<PlayerCheck>.inst.AddUnit(tMyTrans);
        }
        iHP = mData.dataMaxHP.Descryption();
        if (ngui_pgb_HP != null)
        {
            ngui_pgb_HP.value = 1f;
        }
        if (pgb_HP != null)
        {
            pgb_HP.Value = 1f;
        }
        fAttackdelayTime = 0f;
        fArrowdelayTime = 0f;
        tAttackTarget = null;
        if (_state == ANIMSTATE.die)
        {
            state = ANIMSTATE.idle;
        }
        else
        {
            PlayAnim(_state = ANIMSTATE.idle);
        }
    }

    public virtual void OnDisable()
    {
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
        PlayerCheck check = MonoSingleton<PlayerCheck>.inst_noneCreate;
        if (check != null)
        {
            check.DeleteUnit(tMyTrans);
        }
    }

    /// <summary>
    /// Units walk right and enemies left; each fights the nearest target its tracker holds (an enemy at its
    /// dead line with none hits the castle), in melee within fAttackRange and by shot beyond it.
    /// </summary>
    public virtual void Update()
    {
        if (Time.timeScale == 0f)
        {
            return;
        }
        if (_state == ANIMSTATE.die)
        {
            FadeOut();
            return;
        }
        GAMESTATE gameState = MonoSingleton<GameInterface>.inst.gameState;
        if (gameState != GAMESTATE.game)
        {
            // Out of play the winning side cheers and the rest stands.
            state = (gameState == GAMESTATE.win && !isEnemy) || (gameState == GAMESTATE.lose && isEnemy) ? ANIMSTATE.win : ANIMSTATE.idle;
            return;
        }
        fAttackdelayTime -= Time.deltaTime;
        fArrowdelayTime -= Time.deltaTime;
        if (_state == ANIMSTATE.attack || _state == ANIMSTATE.shot || _state == ANIMSTATE.skill)
        {
            return;
        }
        Transform target = tTracker != null && tTracker.targets.Count > 0 ? CheckNearEnemy() : null;
        if (int.Parse(mData.dataAttackDamage.Descryption()) < 0)
        {
            // A healer (negative damage) tracks its own side, heals it, and keeps behind the foremost unit.
            if (target != null && fAttackdelayTime <= 0f)
            {
                Fight(target, ANIMSTATE.attack);
                return;
            }
            PlayerCheck check = MonoSingleton<PlayerCheck>.inst;
            if (!isEnemy && check.GetFirstUnit() != null && tMyTrans.position.x >= check.GetFirstUnit().position.x - fAttackRange)
            {
                Stand();
                return;
            }
            Walk();
            return;
        }
        Transform gate = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.tGate;
        if (target == null && isEnemy && tMyTrans.position.x <= fDeadLine)
        {
            target = gate;
        }
        if (target != null)
        {
            if (target == gate || Mathf.Abs(target.position.x - tMyTrans.position.x) <= fAttackRange)
            {
                if (fAttackdelayTime <= 0f)
                {
                    Fight(target, ANIMSTATE.attack);
                }
                else
                {
                    Stand();
                }
                return;
            }
            if (int.Parse(mData.dataArrowDamage.Descryption()) > 0)
            {
                if (fArrowdelayTime <= 0f)
                {
                    Fight(target, ANIMSTATE.shot);
                }
                else
                {
                    Stand();
                }
                return;
            }
        }
        Walk();
    }

    private void Fight(Transform target, ANIMSTATE attack)
    {
        tAttackTarget = target;
        state = attack;
    }

    private void Stand()
    {
        if (_state == ANIMSTATE.walk)
        {
            state = ANIMSTATE.idle;
        }
    }

    private void Walk()
    {
        if (isEnemy ? tMyTrans.position.x <= fDeadLine : tMyTrans.position.x >= fDeadLine)
        {
            Stand();
            return;
        }
        tMyTrans.Translate((isEnemy ? Vector3.left : Vector3.right) * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
        state = ANIMSTATE.walk;
    }

    /// <summary>
    /// Nearest tracked target by horizontal distance, null when the tracker holds none.
    /// </summary>
    public Transform CheckNearEnemy()
    {
        Transform near = null;
        float nearest = 0f;
        for (int i = 0; i < tTracker.targets.Count; i++)
        {
            Transform target = tTracker.targets[i].transform;
            float distance = Mathf.Abs(target.position.x - tMyTrans.position.x);
            if (near == null || distance < nearest)
            {
                near = target;
                nearest = distance;
            }
        }
        return near;
    }

    /// <summary>
    /// Lowers HP (a negative damage heals, up to max HP); at 0 the fighter dies, and an enemy pays its points
    /// into the clear prize.
    /// </summary>
    public virtual void Hit(int damage)
    {
        if (_state == ANIMSTATE.die || (damage > 0 && isImmortal))
        {
            return;
        }
        int max = int.Parse(mData.dataMaxHP.Descryption());
        int hp = int.Parse(iHP) - damage;
        if (hp > max)
        {
            hp = max;
        }
        if (hp < 0)
        {
            hp = 0;
        }
        iHP = hp.ToString();
        if (ngui_pgb_HP != null)
        {
            ngui_pgb_HP.value = (float)hp / (float)max;
        }
        if (pgb_HP != null)
        {
            pgb_HP.Value = (float)hp / (float)max;
        }
        if (hp > 0)
        {
            return;
        }
        if (isEnemy && !string.IsNullOrEmpty(sPoint))
        {
            GameDataManager data = MonoSingleton<GameDataManager>.inst;
            data.clearPrize = (int.Parse(data.clearPrize.Descryption()) + int.Parse(sPoint.Descryption())).ToString().Encryption();
        }
        state = ANIMSTATE.die;
    }

    public void KnockBack()
    {
        Push(fKnockBack);
    }

    public void KnockBackBird()
    {
        Push(fKnockBack * 0.5f);
    }

    public void PowerHit()
    {
        Push(fKnockBack * 5f);
    }

    /// <summary>
    /// Back is right for an enemy and left for an ally, never past the screen's left edge nor, for an enemy,
    /// past where the enemies come in.
    /// </summary>
    private void Push(float distance)
    {
        if (_state == ANIMSTATE.die)
        {
            return;
        }
        Vector3 position = tMyTrans.position;
        position.x += isEnemy ? distance : -distance;
        float left = MonoSingleton<GameInterface>.inst.startingPoint;
        float right = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.respawnPosition.x;
        position.x = System.Math.Clamp(position.x, left, isEnemy ? right : position.x);
        tMyTrans.position = position;
    }

    /// <summary>
    /// A falling fighter stops being a target; one that stands again becomes one.
    /// </summary>
    public virtual void ChangeAnim(ANIMSTATE pre, ANIMSTATE next)
    {
        if (tTargetable != null)
        {
            tTargetable.enabled = next != ANIMSTATE.die;
        }
    }

    private void PlayAnim(ANIMSTATE next)
    {
        // delay keeps the clip the queued play chose.
        if (next == ANIMSTATE.delay)
        {
            return;
        }
        if (SpineBoneAnim != null)
        {
            PlaySpine(FindSpineAnim(SpineNames[(int)next]), next == ANIMSTATE.idle || next == ANIMSTATE.walk || next == ANIMSTATE.win);
        }
    }

    private void PlaySpine(string name, bool loop)
    {
        SkeletonAnimation[] rigs = { SpineBoneAnim, SpineBoneGun, SpineBoneSword };
        for (int i = 0; i < rigs.Length; i++)
        {
            if (rigs[i] != null && rigs[i].state != null)
            {
                rigs[i].state.SetAnimation(0, name, loop);
            }
        }
    }

    /// <summary>
    /// The end of a Spine attack, shot or skill plays its queued follow-up.
    /// </summary>
    private void SpineComplete(Spine.TrackEntry entry)
    {
        SpineQueuedPlay queued = _state == ANIMSTATE.attack ? spineAttackNext : (_state == ANIMSTATE.shot ? spineShotNext : (_state == ANIMSTATE.skill ? spineSkillNext : null));
        if (queued == null)
        {
            return;
        }
        PlaySpine(FindSpineAnim(queued.nextClipName), true);
        state = queued.nextState;
    }

    /// <summary>
    /// Units and enemies strike as their Spine attack (melee) or Attack2 (shot) starts.
    /// </summary>
    private void SpineStart(Spine.TrackEntry entry)
    {
        if (SpineBoneAnim.AnimationName == FindSpineAnim("Attack"))
        {
            SpineFindTarget(AttackType.Attack);
        }
        else if (SpineBoneAnim.AnimationName == FindSpineAnim("Attack2"))
        {
            SpineFindTarget(AttackType.Shot);
        }
    }

    /// <summary>
    /// Player's SmoothMoves follow-up of a queued play; the base has none.
    /// </summary>
    public virtual IEnumerator WaitForQueued(QueuedPlay next)
    {
        yield break;
    }

    /// <summary>
    /// This rig's Spine animation for a game name: the rigs use the game's names, so the name itself.
    /// </summary>
    public string FindSpineAnim(string name)
    {
        return name;
    }

    /// <summary>
    /// Player's SmoothMoves user trigger; units and enemies strike through SpineStart instead.
    /// </summary>
    public virtual void FindTarget(UserTriggerEvent userTriggerEvent)
    {
    }

    /// <summary>
    /// Player's SmoothMoves weapon collider; units and enemies strike through SpineStart instead.
    /// </summary>
    public virtual void AttackEnemy(ColliderTriggerEvent ColliderEvent)
    {
    }

    /// <summary>
    /// Lands a melee blow (with knock-back) or a shot on tAttackTarget and starts its cooldown. Negative damage
    /// heals everything the tracker holds instead.
    /// </summary>
    public virtual void SpineFindTarget(AttackType attackType)
    {
        bool isShot = attackType == AttackType.Shot;
        AudioClip[] clips = isShot ? clip_Shot : clip_Attack;
        if (clips != null && clips.Length > 0)
        {
            SoundPlayManager.playClip(source_Effect, clips[Random.Range(0, clips.Length)]);
        }
        int damage = int.Parse((isShot ? mData.dataArrowDamage : mData.dataAttackDamage).Descryption());
        if (damage < 0 && tTracker != null)
        {
            for (int i = 0; i < tTracker.targets.Count; i++)
            {
                tTracker.targets[i].transform.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
            }
            if (go_HealEffect != null)
            {
                go_HealEffect.SetActive(false);
                go_HealEffect.SetActive(true);
            }
        }
        else if (tAttackTarget != null && tAttackTarget.gameObject.activeSelf)
        {
            tAttackTarget.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
            if (!isShot)
            {
                tAttackTarget.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
            }
        }
        if (isShot)
        {
            fArrowdelayTime = float.Parse(mData.dataShotdelayTime.Descryption(), System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            fAttackdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption(), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Player's shout when its skill starts; units and enemies have none.
    /// </summary>
    public virtual void VoiceOn()
    {
    }

    /// <summary>
    /// The fallen body fades toward outColor, faster each frame, and is put away when transparent.
    /// </summary>
    private void FadeOut()
    {
        if (SpineBoneAnim != null)
        {
            fDisAppearTime += Time.deltaTime * 0.1f;
            SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
            if (SpineBoneAnim.Skeleton.a > 0.01f)
            {
                return;
            }
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Standing up again (a reused unit, a revived hero) undoes the fade.
    /// </summary>
    private void Recolor()
    {
        fDisAppearTime = 0f;
        SkeletonAnimation[] rigs = { SpineBoneAnim, SpineBoneGun, SpineBoneSword };
        for (int i = 0; i < rigs.Length; i++)
        {
            if (rigs[i] != null)
            {
                rigs[i].skeleton.SetColor(Color.white);
            }
        }
    }
}
