/*
 * Runs the pause menu. Enabling it freezes time with timeScale 0, saves the music and sound
 * volumes and then mutes both, wires the three buttons and registers BackOnUnPause as the
 * back-button action. Resume and back restore the saved speed and volumes, unregister the back
 * action and hide the menu. Restart spends a heart and reloads "_game", opens the life popup when
 * no hearts are left, or goes to "ENDING" on stage 100. Quit loads "WORLD". OnDisable also applies
 * the saved speed and hides the banner ad, so closing the menu by any route unfreezes the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionManager : MonoBehaviour
{
    public UIEventListener btn_Quit;

    public UIEventListener btn_ReGame;

    public UIEventListener btn_UnPause;

    public GameObject Black;

    /// <summary>
    /// These hold the volumes from before the pause. They are read once per OnEnable, so every
    /// restore puts back the pre-pause level rather than the muted one.
    /// </summary>
    private float musicVolume;

    private float effectVolume;

    private bool isSceneChange;

    private AsyncOperation async;

    private void OnEnable()
    {
        // With timeScale 0, WaitForSeconds waits and deltaTime-driven fills, such as the skill
        // gauges, stop while the menu is open.
        Time.timeScale = 0;
        this.btn_Quit.onClick = this.OnMain;
        this.btn_ReGame.onClick = this.OnRegame;
        this.btn_UnPause.onClick = this.OnUnPause;
        this.musicVolume = VolumeManager.volume_MUSIC;
        this.effectVolume = VolumeManager.volume_SOUND;
        VolumeManager.SetVolume(0.0f, SOUNDTYPE.MUSIC);
        VolumeManager.SetVolume(0.0f, SOUNDTYPE.SOUND);
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(this.BackOnUnPause));
        this.Black.transform.localScale = MonoSingleton<GameDataManager>.inst.GetScale();
    }

    private void OnDisable()
    {
        // nSpeedNum maps to a time scale: 1 gives 1.0, 2 gives 1.3 and 4 gives 1.6. A missing key
        // counts as 1. Any other value leaves timeScale as it is. The other handlers repeat this
        // same table.
        switch (PlayerPrefs.GetInt("nSpeedNum", 1))
        {
            case 1:
                Time.timeScale = 1.0f;
                break;
            case 2:
                Time.timeScale = 1.3f;
                break;
            case 4:
                Time.timeScale = 1.6f;
                break;
            default:
                break;
        }

        MonoSingleton<AdmobManager>.inst.Banner_Hide();
    }

    /// <summary>
    /// Returning while the loading overlay is shown makes a tap during a scene load do nothing.
    /// </summary>
    private void OnRegame(GameObject go)
    {
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
        {
            return;
        }

        switch (PlayerPrefs.GetInt("nSpeedNum", 1))
        {
            case 1:
                Time.timeScale = 1.0f;
                break;
            case 2:
                Time.timeScale = 1.3f;
                break;
            case 4:
                Time.timeScale = 1.6f;
                break;
            default:
                break;
        }

        // Stage 100 goes to the ENDING scene instead of restarting, and no heart is spent.
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) == 100)
        {
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
            MonoSingleton<GameDataManager>.inst.Go_Scene("ENDING", false);
        }
        else
        {
            // A restart costs one heart. With none left, the life popup opens and no scene change
            // happens.
            if (HeartData.HeartNum() > 0)
            {
                if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
                {
                    return;
                }

                HeartData.HeartMinus();
                // transform.Find searches only this object's direct children. The stage music is
                // stopped here only if a child named "StageBGMManager" exists.
                if (base.transform.Find("StageBGMManager") != null)
                {
                    MonoSingleton<StageBGMManager>.inst.OffBGM(null);
                }

                MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(this.BackOnUnPause));
                MonoSingleton<AdmobManager>.inst.Banner_Hide();
                MonoSingleton<GameDataManager>.inst.Go_Scene("_game", true);
            }
            else
            {
                MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
            }
        }

        // Every path that gets past the loading check restores the saved volumes, including the
        // no-heart popup path.
        VolumeManager.SetVolume(this.musicVolume, SOUNDTYPE.MUSIC);
        VolumeManager.SetVolume(this.effectVolume, SOUNDTYPE.SOUND);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }

    /// <summary>
    /// OnUnPause and BackOnUnPause do the same steps. Deactivating the object then runs OnDisable,
    /// which applies the speed again and hides the banner.
    /// </summary>
    private void OnUnPause(GameObject go)
    {
        switch (PlayerPrefs.GetInt("nSpeedNum", 1))
        {
            case 1:
                Time.timeScale = 1.0f;
                break;
            case 2:
                Time.timeScale = 1.3f;
                break;
            case 4:
                Time.timeScale = 1.6f;
                break;
            default:
                break;
        }

        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        VolumeManager.SetVolume(this.musicVolume, SOUNDTYPE.MUSIC);
        VolumeManager.SetVolume(this.effectVolume, SOUNDTYPE.SOUND);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(this.BackOnUnPause));
        this.gameObject.SetActive(false);
    }

    private void BackOnUnPause()
    {
        switch (PlayerPrefs.GetInt("nSpeedNum", 1))
        {
            case 1:
                Time.timeScale = 1.0f;
                break;
            case 2:
                Time.timeScale = 1.3f;
                break;
            case 4:
                Time.timeScale = 1.6f;
                break;
            default:
                break;
        }

        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        VolumeManager.SetVolume(this.musicVolume, SOUNDTYPE.MUSIC);
        VolumeManager.SetVolume(this.effectVolume, SOUNDTYPE.SOUND);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(this.BackOnUnPause));
        this.gameObject.SetActive(false);
    }

    private void Go_Game(GameObject go)
    {
    }

    private void OnMain(GameObject go)
    {
        // isSceneChange is set before the loading check. After the first tap, every later tap
        // returns at once, even if that first tap stopped at the loading check.
        if (this.isSceneChange)
        {
            return;
        }

        this.isSceneChange = true;
        switch (PlayerPrefs.GetInt("nSpeedNum", 1))
        {
            case 1:
                Time.timeScale = 1.0f;
                break;
            case 2:
                Time.timeScale = 1.3f;
                break;
            case 4:
                Time.timeScale = 1.6f;
                break;
            default:
                break;
        }

        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
        {
            return;
        }

        VolumeManager.SetVolume(this.musicVolume, SOUNDTYPE.MUSIC);
        VolumeManager.SetVolume(this.effectVolume, SOUNDTYPE.SOUND);
        MonoSingleton<StageBGMManager>.inst.OffBGM(null);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(this.BackOnUnPause));
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
    }

    /// <summary>
    /// Loads WORLD without the volume, music and back-button steps that OnMain does.
    /// </summary>
    private void LoadingWorldScene()
    {
        MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
    }
}
