/*
 * Sets up and starts a battle scene. Awake turns off the menu music, prepares an effect
 * AudioSource and records where the camera view begins. Start then runs the player and enemy
 * PreLoading coroutines side by side. Each preload callback sets its own flag and calls Complete,
 * and Complete starts the GameStart coroutine only once both flags are set. GameStart shows the
 * story object and waits for it to close, plays the countdown, and then switches gameState to game
 * and starts the point timer. Other scripts reach the respawners, player, cameras and UI through
 * the public fields of the singleton instance.
 */
using System;
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

public class GameInterface : MonoSingleton<GameInterface>
{
    public EnemyRespawner managerEnemyRespawner;

    public PlayerRespawner managerPlayerRespawner;

    public Player managerPlayer;

    public BackgroundManager managerBack;

    public GameObject managerUI;

    public GameObject go_RevivePop;

    public TutorialManager managerTuto;

    public PointTimer managerPoint;

    /// <summary>
    /// Awake sets this to loading, and it becomes game only at the end of GameStart.
    /// PlayerGateManager reads it to decide when a hit ends the game, and SkillManager reads it to
    /// decide when gauges fill.
    /// </summary>
    public GAMESTATE gameState;

    public float startingPoint;

    public AudioClip[] clip_Start;

    public BackGate gate_Back;

    public Camera mainCam;

    public Camera NGUI_CAMERA;

    private AudioSource source_Effect;

    private bool isEnemyLoad;

    private bool isPlayerLoad;

    public CastleManager managerCastleManager;

    public GameObject go_CountDown;

    public SkeletonAnimation sa_CountDown;

    public GameObject NewMonster;

    public GameObject go_Story;

    public WinEffect winEffect;

    public GameObject[] UnitIcon;

    public bool isPossibleFranken = true;

    public bool isPossibleHealer = true;

    private void Awake()
    {
        if (MonoSingleton<BgmManager>.inst != null)
        {
            MonoSingleton<BgmManager>.inst.OffBGM(true);
        }

        Shader.WarmupAllShaders();
        MonoSingleton<GameDataManager>.inst.isUpgradeTween = true;
        if (this.source_Effect == null)
        {
            this.source_Effect = base.gameObject.AddComponent<AudioSource>();
        }

        this.source_Effect.playOnAwake = false;
        // Screen point (0,0) is the bottom-left corner, so startingPoint holds the world x of the
        // left edge of the main camera's view.
        this.startingPoint = this.mainCam.ScreenToWorldPoint(Vector3.zero).x;
        this.gameState = GAMESTATE.loading;
    }

    private void OnEnable()
    {
        VolumeManager.AddVolumeController(this.source_Effect, SOUNDTYPE.SOUND);
        // Any moveSpeed other than exactly 1 caps the frame rate at 30. OnDisable puts it back to
        // 60.
        if (MonoSingleton<GameDataManager>.inst.Fps.moveSpeed != 1f)
        {
            Application.targetFrameRate = 30;
        }

        MonoSingleton<GameDataManager>.inst.clearPrize = 0.ToString().Encryption();
        PlayerPrefs.SetInt("firstbattle", 1);
    }

    private void Start()
    {
        this.gate_Back.SetEndPosition();

        // Either preload may finish first, so both callbacks call Complete, and Complete checks
        // both flags.
        StartCoroutine(this.managerPlayerRespawner.PreLoading(delegate
        {
            this.isPlayerLoad = true;
            Complete();
        }));

        StartCoroutine(this.managerEnemyRespawner.PreLoading(delegate
        {
            this.isEnemyLoad = true;
            Complete();
            // These two calls run after Complete returns. If the player preload was already done,
            // GameStart has by then already run up to its first wait.
            this.managerCastleManager.CastleSetting();
            this.managerPlayer.EnemyObjectSetting();
        }));
    }

    private void OnDisable()
    {
        VolumeManager.RemoveVolumeController(this.source_Effect, SOUNDTYPE.SOUND);
        Application.targetFrameRate = 60;
    }

    private void Complete()
    {
        if (this.isEnemyLoad && this.isPlayerLoad)
        {
            // The first callback sees only one flag set. Only the second call gets here, so
            // GameStart starts once.
            base.StartCoroutine("GameStart");
            managerUI.SetActive(true);
        }
    }

    private IEnumerator GameStart()
    {
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
        {
            MonoSingleton<LoadingManager>.inst.LoadingOff();
        }

        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.3f);

        // nStage is parsed once here. Stages below 6 reset Tutorial_State to 0. At the end, those
        // stages also skip StartRespawn, so enemy spawning there has to be started through
        // Enemy_Respawn_Start.
        int nStage = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
        if (nStage < 6)
        {
            MonoSingleton<GameDataManager>.inst.Tutorial_State = 0;
        }

        this.go_Story.SetActive(true);

        // This polls each frame until some other code deactivates go_Story.
        while (this.go_Story.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }

        this.go_CountDown.SetActive(true);
        // Alpha 0 hides the skeleton until the chosen animation has been set. Alpha goes back to 1
        // about 0.1 s later.
        sa_CountDown.skeleton.a = 0;
        yield return new WaitForSeconds(0.2f);

        RwData RewardData = new RwData();
        // The reward is looked up for the next stage, so for example nStage 7 reads reward 8. A
        // RewardItem that parses to anything but 0 picks "bonus-start"; 0 picks "start".
        RewardData = RewardStats.GetRewardData(int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) + 1);
        if (int.Parse(RewardData.RewardItem.Descryption()) != 0)
        {
            sa_CountDown.state.SetAnimation(0, "bonus-start", false);
        }
        else
        {
            sa_CountDown.state.SetAnimation(0, "start", false);
        }

        yield return new WaitForSeconds(0.1f);
        sa_CountDown.skeleton.a = 1;
        // Timing after the skeleton appears: countdown sounds at 0 s, 1 s and 2 s, FIGHT at 2.5 s,
        // and the countdown is hidden at 3.6 s.
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
        yield return new WaitForSeconds(1f);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
        yield return new WaitForSeconds(1f);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.FIGHT);
        yield return new WaitForSeconds(1.1f);
        this.go_CountDown.SetActive(false);
        this.NewMonster.SetActive(true);
        MonoSingleton<_GameUIManager>.inst.EnableInit();
        MonoSingleton<StageBGMManager>.inst.OnBGM();
        SoundPlayManager.playClip(this.source_Effect, this.clip_Start[UnityEngine.Random.Range(0, this.clip_Start.Length)]);
        this.gameState = GAMESTATE.game;
        MonoSingleton<GameDataManager>.inst.StageClear = false;
        GC.Collect();
        Resources.UnloadUnusedAssets();
        // The timer's maximum is copied in before the timer is enabled.
        this.managerPoint.fMaxPoint = MonoSingleton<GameDataManager>.inst.MaxPoint;
        this.managerPoint.enabled = true;
        if (nStage > 5)
        {
            this.managerEnemyRespawner.StartRespawn();
        }
    }

    public Vector3 HeartEndPos()
    {
        // Projects the point label's world position through the NGUI camera and returns screen
        // coordinates.
        return this.NGUI_CAMERA.WorldToScreenPoint(this.managerPoint.txt_Point.transform.position);
    }

    /// <summary>
    /// Gives other code a way to start enemy spawning. Stages 0 to 5 need this, because GameStart
    /// does not start it there.
    /// </summary>
    public void Enemy_Respawn_Start()
    {
        this.managerEnemyRespawner.StartRespawn();
    }
}
