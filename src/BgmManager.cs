using UnityEngine;

/// <summary>
/// Menu music (title, world, shop), kept across scenes and faded with SoundPlayManager like
/// StageBGMManager's battle music. The battle turns it off (GameInterface) and WORLD turns it on.
/// </summary>
public class BgmManager : MonoSingleton<BgmManager>
{
    public AudioClip clip_BGM;
    public float fFadeTime = 1.0f;

    private AudioSource source;

    private AudioSource Source
    {
        get
        {
            if (source == null)
            {
                source = GetComponent<AudioSource>();
                if (source == null)
                {
                    source = gameObject.AddComponent<AudioSource>();
                }
                source.loop = true;
                source.playOnAwake = false;
            }
            return source;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // A duplicate has just destroyed itself in base.Awake.
        if (_instance == this)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void OnEnable()
    {
        VolumeManager.AddVolumeController(Source, SOUNDTYPE.MUSIC);
    }

    void OnDisable()
    {
        VolumeManager.RemoveVolumeController(Source, SOUNDTYPE.MUSIC);
    }

    /// <summary>
    /// Fades the music in to the music volume; music already playing keeps playing, at full music
    /// volume again if a fade-out was cut short.
    /// </summary>
    public void OnBGM()
    {
        StopAllCoroutines();
        Source.volume = VolumeManager.volume_MUSIC;
        StartCoroutine(Source.fadeIn(clip_BGM, fFadeTime, null, VolumeManager.volume_MUSIC));
    }

    /// <summary>
    /// isFade: fade out over fFadeTime (leaving for a battle), else stop at once (music switched off).
    /// </summary>
    public void OffBGM(bool isFade)
    {
        StopAllCoroutines();
        if (!Source.isPlaying)
            return;

        if (isFade)
        {
            StartCoroutine(Source.fadeOut(Source.clip, fFadeTime));
        }
        else
        {
            Source.Stop();
        }
    }
}
