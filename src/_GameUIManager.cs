/*
 * Runs the in-game HUD: the auto-play toggle, the pause popup, the game speed button and their
 * info popups. Nothing is wired until EnableInit runs, which restores the saved auto flag and
 * speed and sets the button handlers. Speed is stored in PlayerPrefs "nSpeedNum" as 1, 2 or 4,
 * mapping to Time.timeScale 1, 1.3 and 1.6. Disabling the object sets timeScale back to 1.
 */
using UnityEngine;
using System.Collections;

public class _GameUIManager : MonoSingleton<_GameUIManager> {

    public UIEventListener btn_Pause;
    public GameObject go_Pause;

    public UIEventListener btn_Speed;
    public UILabel text_Speed;
    public UILabel Label_Player;

    public GameObject SpeedInfoPopup;
    public UILabel Label_SpeedInfo;
    public UIEventListener Btn_Auto;
    public bool isAuto;
    public GameObject AutoInfoPopup;
    private int nSpeedNum = 1;
    

    /// <summary>
    /// A non-null go marks a button click, which is saved to "GameAuto"; a null go only changes the
    /// flag and sprite for this session. Turning auto off also calls AutoEnd on the player manager.
    /// </summary>
    public void AutoCheck(GameObject go)
    {
        Debug.Log("AUTOCHECK??");
        if (!isAuto)
        {
            isAuto = true;
            Btn_Auto.GetComponent<UISprite>().spriteName = "ingame_autoOn";
            if (go != null)
            {
                PlayerPrefs.SetInt("GameAuto", 1);
            }
        }
        else
        {
            isAuto = false;
            Btn_Auto.GetComponent<UISprite>().spriteName = "ingame_autoOff";
            MonoSingleton<GameInterface>.inst.managerPlayer.AutoEnd();
            if (go != null)
            {
                PlayerPrefs.SetInt("GameAuto", 0);
            }
        }
    }

    public void EnableInit()
    {
        // The saved flag is restored without going through AutoCheck, so AutoEnd is not called
        // here.
        if (PlayerPrefs.GetInt("GameAuto", 0) == 0)
        {
            isAuto = false;
            Btn_Auto.GetComponent<UISprite>().spriteName = "ingame_autoOff";
        }
        else
        {
            isAuto = true;
            Btn_Auto.GetComponent<UISprite>().spriteName = "ingame_autoOn";
        }
        Btn_Auto.onClick = AutoCheck;

        btn_Pause.onClick = onPopup;
        btn_Speed.onClick = SpeedChange;

        // The stage is read through GetCurrentStage and Descryption at each check. The auto button
        // is only switched on here, from stage 6 upward, and stage 6 also shows the auto info
        // popup.
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) > 5)
        {
            Btn_Auto.gameObject.SetActive(true);
        }
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) == 6)
        {
            StartCoroutine("AutoInfoHide");
        }


        int iSPtuto = PlayerPrefs.GetInt("SpeedTUTO", 0);
        nSpeedNum = PlayerPrefs.GetInt("nSpeedNum", 1);
        // Stages below 1 force x2 without saving it. The first visit to stage 1 forces x4, saves
        // it, marks "SpeedTUTO" done and starts SpeedCheck. Later runs restore the saved speed.
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 1)
        {
            nSpeedNum = 2;
            Time.timeScale = 1.3f;
            text_Speed.text = "x" + nSpeedNum;
        }
        else if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) == 1 && iSPtuto == 0)
        {
            nSpeedNum = 4;
            Time.timeScale = 1.6f;
            text_Speed.text = "x4";
            PlayerPrefs.SetInt("nSpeedNum", nSpeedNum);
            PlayerPrefs.SetInt("SpeedTUTO", 1);
            PlayerPrefs.Save();
            StartCoroutine("SpeedCheck");
        }
        else
        {
            // A saved value other than 1, 2 or 4 leaves timeScale as it was, while the label still
            // shows that value.
            switch (nSpeedNum)
            {
                case 1:
                    Time.timeScale = 1f;
                    break;

                case 2:
                    Time.timeScale = 1.3f;
                    break;

                case 4:
                    Time.timeScale = 1.6f;
                    break;

            }
            text_Speed.text = "x" + nSpeedNum;
        }

        // One is added to the stored character level, so a stored "0" shows "Lv.1".
        Label_Player.text = "Lv." + (int.Parse(CharacterStats.GetLevel(MonoSingleton<GameInterface>.inst.managerPlayer.sCharID).Descryption()) + 1).ToString();
    }

    IEnumerator SpeedCheck()
    {
        // Polls once per frame until the tutorial state reaches 29, then waits 10 seconds of
        // scaled time before showing the speed tip.
        while (MonoSingleton<GameDataManager>.inst.Tutorial_State < 29)
        {
            yield return null;
        }
        yield return new WaitForSeconds(10.0f);
        Label_SpeedInfo.text = string.Format(Localization.Get("SPEED", true));
        // An earlier fade may have left the sprite transparent.
        SpeedInfoPopup.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
        SpeedInfoPopup.SetActive(true);
        // Stopping by name first keeps only one fade running.
        StopCoroutine("SpeedInfoHide");
        StartCoroutine("SpeedInfoHide");
    }

    IEnumerator SpeedInfoHide()
    {
        yield return new WaitForSeconds(7.0f);
        // Twenty steps 0.05 seconds apart take alpha from 1 at i = 0 down to 0 at i = 19, so the
        // fade lasts about one second of scaled time.
        for (int i = 0; i < 20; i++)
        {
            float fColorA = 1 - i / 19f;
            SpeedInfoPopup.GetComponent<UISprite>().color = new Color(1, 1, 1, fColorA);
            yield return new WaitForSeconds(0.05f);
        }
        SpeedInfoPopup.SetActive(false);
    }
    /// <summary>
    /// Runs the same fade as SpeedInfoHide after a one-second hold, for the speed change tip. It
    /// resets alpha first because it may replace a fade already under way.
    /// </summary>
    IEnumerator SpeedInfoHide2()
    {
        SpeedInfoPopup.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < 20; i++)
        {
            float fColorA = 1 - i / 19f;
            SpeedInfoPopup.GetComponent<UISprite>().color = new Color(1, 1, 1, fColorA);
            yield return new WaitForSeconds(0.05f);
        }
        SpeedInfoPopup.SetActive(false);
    }
    IEnumerator AutoInfoHide()
    {
        // Waits 8 seconds, shows the auto tip for 7 seconds, then fades and hides it the same way
        // as the speed tip.
        yield return new WaitForSeconds(8.0f);
        AutoInfoPopup.SetActive(true);
        yield return new WaitForSeconds(7.0f);
        for (int i = 0; i < 20; i++)
        {
            float fColorA = 1 - i / 19f;
            AutoInfoPopup.GetComponent<UISprite>().color = new Color(1, 1, 1, fColorA);
            yield return new WaitForSeconds(0.05f);
        }
        AutoInfoPopup.SetActive(false);
    }
    void OnDisable()
    {
        Time.timeScale = 1;
    }

    void onPopup(GameObject go)
    {
        // Ignored while the loading screen is up or the game is won or lost.
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf || MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose || MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win)
            return;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        go_Pause.SetActive(true);
    }

   /// <summary>
   /// Same as onPopup but callable without a GameObject.
   /// </summary>
   public void onBackPopup()
    {
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf || MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose || MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win)
            return;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        go_Pause.SetActive(true);
    }

    void SpeedChange(GameObject go)
    {
        // Reads the saved speed rather than the field. On stages below 1 it returns before the
        // click sound plays.
        nSpeedNum = PlayerPrefs.GetInt("nSpeedNum", 1);
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 1) 
            return; 
        Debug.Log("nSpeedNUM? ;  " + nSpeedNum); 
        // Cycles 1 to 2 to 4 and back to 1. For example, a saved 2 sets timeScale 1.6, saves 4 and
        // labels the button "x4". Only the two faster steps show the tip; going back to x1 does
        // not.
        switch (nSpeedNum)
        {
            case 1:
                Time.timeScale = 1.3f;
                nSpeedNum = 2;
                PlayerPrefs.SetInt("nSpeedNum", nSpeedNum);
                PlayerPrefs.Save();
                Label_SpeedInfo.text = string.Format(Localization.Get("SPEED1", true));
                SpeedInfoPopup.SetActive(true);
                StopCoroutine("SpeedInfoHide2");
                StartCoroutine("SpeedInfoHide2");
                break;
            case 2:
                Time.timeScale = 1.6f;
                nSpeedNum = 4;
                PlayerPrefs.SetInt("nSpeedNum", nSpeedNum);
                PlayerPrefs.Save();
                Label_SpeedInfo.text = string.Format(Localization.Get("SPEED1", true));
                SpeedInfoPopup.SetActive(true);
                StopCoroutine("SpeedInfoHide2");
                StartCoroutine("SpeedInfoHide2");
                break;
            case 4:
                Time.timeScale = 1f;
                nSpeedNum = 1;
                PlayerPrefs.SetInt("nSpeedNum", nSpeedNum);
                PlayerPrefs.Save();
                break;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        PlayerPrefs.Save();
        text_Speed.text = "x" + nSpeedNum;
    }

    void OnApplicationPause(bool isPause)
    {
        // Uses the same guards as the pause button. Pausing opens the pause popup and hides the
        // banner; resuming turns ads back on only when "admob3" is 1.
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf || MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose || MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win)
            return;
        if (isPause)
        {
            go_Pause.SetActive(true);
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
        }
        else if (PlayerPrefs.GetInt("admob3", 0) == 1)
        {
            MonoSingleton<AdmobManager>.inst.AdmobOn();
        }
    }
}
