/*
 * Drives the world-map screen. Start resets a few saved counters, wires the buttons and reads the
 * cleared-stage count from GameDataManager. From that count it draws a ten-spot wave map for one
 * theme and places the player figure, tweening it to the next spot after a clear. PlayerMove or
 * PlayerMoveThemeChange start that walk. WalkFinish then plays the skill animation and, after a
 * theme change, calls Start again to draw the next theme. Daily and notice popups share the
 * "popupstate" PlayerPrefs value: 0 lets Notice_Check run, 1 makes Update call DailyCheck every
 * frame, and 2 means the daily time has not yet passed.
 */
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using GalsafenUtils;
using UnityEngine.SceneManagement;
using System;


public class Cross_WorldMapManager : MonoSingleton<Cross_WorldMapManager> {
    public UILabel Label_WM_Title;
    public UILabel Label_WM_Wave;
    public UILabel Label_PlayerLevel;
    public UIEventListener[] btn_Listener;

    /// <summary>
    /// Cleared-stage count parsed from GameDataManager's stage string; 100 is treated as every
    /// stage cleared, and nCurrentStage is this plus one.
    /// </summary>
    int nClearStage;
    int nCurrentStage;
    /// <summary>
    /// One entry per spot of the theme on screen, rebuilt by Start and ThemeChange; the size of 10
    /// matches their loops over child names WAVE_Object/0 to WAVE_Object/9.
    /// </summary>
    WaveInfo[] infos = new WaveInfo[10];

    /// <summary>
    /// Set when ThemeChange starts the exit walk; WalkFinish reads it to call Start once more, then
    /// clears it.
    /// </summary>
    bool bThemeChange;

    public Transform tPlayer;
    public Transform tGun;
    public Transform tSword;

    public GameObject packagePopup;
    public GameObject DailyPopup;
    public GameObject NoticePopup;
    public GameObject GDPRPopup;
    public GameObject ReviewPopup;
    public GameObject Init_Popup;

    public GameObject Tutorial;
    public GameObject Updete_Popup;
    public UISprite[] BG;
    public UISprite DragonMountain;

    public UILabel Label_DieCount;

    #region 옵션
    public enum OptionBtn
    {
        none = -1,
        BGM, SFX,
        NOTI,
        ACHIEVEMENT,
        LEADERBOARD,
        QA,
        INIT,
        EXIT
    }

    public UIEventListener Btn_Option;
    public UIEventListener Btn_OptionBack;
    public UIEventListener[] Btn_Option_Listener;
    /// <summary>
    /// All played forward together to open the option menu and in reverse to close it.
    /// </summary>
    public TweenPosition[] tw_OPTION;
    /// <summary>
    /// Indexed by theme number, which Start clamps to 0..9, so it needs ten entries, each with
    /// WAVE_Object/0..9 children carrying a Label child and, for Start, small_box and clear_icon
    /// children.
    /// </summary>
    public GameObject[] ThemeObject;
    #endregion

    bool isOptionOn;

    /// <summary>
    /// Blocks repeated scene loads; Go_Shop and Go_Game set it and nothing in this class clears it.
    /// </summary>
    public bool isSceneChange;

    AsyncOperation async;

    public GameObject DailyAlarm;
    /// <summary>
    /// Shared by the option button and the back shield, so each click flips the menu. Both icons
    /// are first synced to GameDataManager's music and sound settings. Opening registers
    /// BackOptionEvent with the back-button list, and closing removes it so a later back press does
    /// not reopen the menu.
    /// </summary>
    private void OptionEvent(GameObject go)
    {
        if (!MonoSingleton<GameDataManager>.inst.BGMCheck())
        {
            Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_music";
        }
        else {
            Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_music_n";
        }
        if (!MonoSingleton<GameDataManager>.inst.SoundEffectCheck())
        {
            Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_sound";
        }
        else
        {
            Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_sound_n";
        }

        if (!isOptionOn)
        {
            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackOptionEvent);
            isOptionOn = true;
            for (int i = 0; i < tw_OPTION.Length; i++)
            {
                tw_OPTION[i].PlayForward();
            }
            Btn_OptionBack.gameObject.SetActive(true);
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOptionEvent);
            isOptionOn = false;
            for (int i = 0; i < tw_OPTION.Length; i++)
            {
                tw_OPTION[i].PlayReverse();
            }
            Btn_OptionBack.gameObject.SetActive(false);
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }

    /// <summary>
    /// Reached through the back-button registration, and it unregisters itself first so one press
    /// acts once. OptionEvent registers it only while opening, so it normally finds isOptionOn true
    /// and takes the closing branch, hiding the shield.
    /// </summary>
    public void BackOptionEvent() {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOptionEvent);
        if (!MonoSingleton<GameDataManager>.inst.BGMCheck())
        {
            Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_music";
        }
        else
        {
            Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_music_n";
        }
        if (!MonoSingleton<GameDataManager>.inst.SoundEffectCheck())
        {
            Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_sound";
        }
        else
        {
            Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_sound_n";
        }

        if (!isOptionOn)
        {
            isOptionOn = true;
            for (int i = 0; i < tw_OPTION.Length; i++)
            {
                tw_OPTION[i].PlayForward();
            }
        }
        else
        {
            isOptionOn = false;
            for (int i = 0; i < tw_OPTION.Length; i++)
            {
                tw_OPTION[i].PlayReverse();
            }
            Btn_OptionBack.gameObject.SetActive(false);
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }

    /// <summary>
    /// Dispatches on the clicked object's name, so button names must match these case strings
    /// exactly; a name that matches no case still plays the click. The BGM and SFX cases pass their
    /// icon sprite so GameDataManager can switch it.
    /// </summary>
    public void OptionButtonEvent(GameObject go)
    {
        switch(go.name)
        {
            case "BGM":
                Debug.Log("BGM ONOFF");
                MonoSingleton<GameDataManager>.inst.ChangeBGM(Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>());
                break;
            case "SFX":
                Debug.Log("SFX ONOFF");
                MonoSingleton<GameDataManager>.inst.ChangeSFX(Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>());
                break;
            case "NOTI":
                Debug.Log("NOTICE");
                ShowNotice();
                break;
            case "ACHIVEMENT":
                Debug.Log("ACHIVEMENT");
                MonoSingleton<GoogleService>.inst.ShowAchievementView();
                break;
            case "LEADERBOARD":
                Debug.Log("LEADERBOARD");
                MonoSingleton<GoogleService>.inst.ShowLeaderboardView();
                break;
            case "QA":
                Debug.Log("QA");
                break;
            case "INIT":
                Debug.Log("INIT");
                Send_Init();
                break;
            case "EXIT":
                MonoSingleton<GameDataManager>.inst.EXIT_Popup_Show();
                break;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }

    /// <summary>
    /// Can run again from WalkFinish after a theme change, which redraws the map for the new theme.
    /// </summary>
    void Start () {


        
        string[] item =
        {
            "com.zenlalix.crossroad.gold1", "com.zenlalix.crossroad.gold2", "com.zenlalix.crossroad.gold3", "com.zenlalix.crossroad.gold4", "com.zenlalix.crossroad.gold5",
            "com.zenlalix.crossroad.gold7", "com.zenlalix.crossroad.gold8", "com.zenlalix.crossroad.gold9",
            "com.zenlalix.crossroad.heart1", "com.zenlalix.crossroad.heart2", "com.zenlalix.crossroad.heart3", "com.zenlalix.crossroad.heart4", "com.zenlalix.crossroad.heart5", "com.zenlalix.crossroad.heart6", "com.zenlalix.crossroad.heart7", "com.zenlalix.crossroad.heart8",
            "com.zenlalix.crossroad.reset1", "com.zenlalix.crossroad.reset2", "com.zenlalix.crossroad.reset3", "com.zenlalix.crossroad.reset4", "com.zenlalix.crossroad.package1", "com.zenlalix.crossroad.package2", "com.zenlalix.crossroad.package3", "com.zenlalix.crossroad.package4",
            "com.zenlalix.crossroad.skill1", "com.zenlalix.crossroad.skill2", "com.zenlalix.crossroad.skill3", "com.zenlalix.crossroad.skill4", "com.zenlalix.crossroad.skill5", "com.zenlalix.crossroad.skill6", "com.zenlalix.crossroad.skill7", "com.zenlalix.crossroad.skill8", "com.zenlalix.crossroad.skill9", "com.zenlalix.crossroad.skill10", "com.zenlalix.crossroad.skill11", "com.zenlalix.crossroad.skill12", "com.zenlalix.crossroad.skill13"
        };
        // Calls the Prime31 Google billing plugin's consumeProduct for each listed product ID on
        // every run of Start.
        for (int a = 0; a < item.Length; a++)
        {
            Prime31.GoogleIAB.consumeProduct(item[a]);
        }

        PlayerPrefs.SetInt(nPlayerPrefsKeys.nDieHeartCount.ToString(), 0); // 꼬인 하트 초기화용
        PlayerPrefs.SetInt(nPlayerPrefsKeys.PopupWaveDie.ToString(), 0); // 팝업 웨이브 다이 초기화용
        PlayerPrefs.Save();

        // Both buttons share OptionEvent, which toggles, so the back shield closes what the option
        // button opened.
        Btn_OptionBack.onClick = OptionEvent;
        Btn_Option.onClick = OptionEvent;
        for (int i = 0; i < Btn_Option_Listener.Length; i++)
        {
            Btn_Option_Listener[i].onClick = OptionButtonEvent;
        }
        

        MonoSingleton<BgmManager>.inst.OnBGM();

        bool isStageClear = MonoSingleton<GameDataManager>.inst.StageClear;

        // The order is fixed: 0 daily popup, 1 reset popup, 2 shop scene, 3 gold shop popup, 4
        // play. Entries 2 and 4 also need a TweenScale for the pulse below.
        btn_Listener[0].onClick = DailyPopupShow;
        btn_Listener[1].onClick = ALL_INIT_PopupShow;
        btn_Listener[2].onClick = Go_Shop;
        btn_Listener[3].onClick = On_Shop;
        btn_Listener[4].onClick = Go_Game;

        PlayerPrefs.SetInt("ContinueFail", 0);

        // The tutorial stays up until the "firstbattle" value is nonzero.
        if(PlayerPrefs.GetInt("firstbattle", 0) == 0)
        {
            Tutorial.SetActive(true);
        }
        else {
            Tutorial.SetActive(false);
        }

        // int.Parse throws if the decoded stage text is not a number. Example: a stored 23 gives
        // nClearStage 23 and a label of WAVE.24.
        nClearStage = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
        nCurrentStage = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) + 1;

        // The stored level is zero-based, so a stored 0 shows as Lv.1.
        Label_PlayerLevel.text = "Lv." + (int.Parse(CharacterStats.GetLevel("8(?Uuj").Descryption()) + 1);
        Label_DieCount.text = "Die : " + PlayerPrefs.GetInt(nPlayerPrefsKeys.nMaxDieCount.ToString(), 0);

        PlayerWeaponSetting();

        // The upgrade flag pulses the shop button once and is consumed here; otherwise the play
        // button pulses.
        if (MonoSingleton<GameDataManager>.inst.isUpgradeTween)
        {
            btn_Listener[2].GetComponent<TweenScale>().PlayForward();
            MonoSingleton<GameDataManager>.inst.isUpgradeTween = false;
        }
        else
        {
            btn_Listener[4].GetComponent<TweenScale>().PlayForward();
        }

        if (nClearStage != 100)
        {
            Label_WM_Wave.text = "WAVE." + nCurrentStage.ToString();
        }
        else
        {
            Label_WM_Wave.text = "COMING SOON";
        }

        // Ten waves per theme number, clamped to 9. Example: 37 gives 3, and 100 gives 10, which
        // is clamped to 9.
        int nThemeNum = nClearStage / 10;
        if (nThemeNum > 9)
        {
            nThemeNum = 9;
        }

        // Taken just after clearing the last wave of a ten-wave group, e.g. 30 with StageClear set
        // gives theme 2 (waves 21-30). ThemeChange draws that finished map and animates the exit.
        // This return skips the rest of Start, including the popup checks and the notice request,
        // until Start runs again.
        if (nClearStage != 100 && nThemeNum > 0 && nClearStage % 10 == 0 && isStageClear)
        {
            ThemeChange(nThemeNum - 1);
            return;
        }

        #region WAVE SETTING
        #region 월드맵 초기 세팅
        // Every theme is hidden so only the chosen one is shown below.
        for (int i = 0; i < ThemeObject.Length; i++)
        {
            ThemeObject[i].SetActive(false);
        }

        // Each title and backdrop covers two theme numbers: 0-1 THEME_1, 2-3 THEME_2, up to 8-9
        // THEME_5. Example: 45 clears gives theme 4, so THEME_3.
        if (nThemeNum <= 1)
        {
            Label_WM_Title.text = Localization.Get("THEME_1");
            for (int i = 0; i < BG.Length; i++) {
                BG[i].spriteName = "worldmap_02";
                DragonMountain.spriteName = "worldmap_bg02_dragon_mountain";
            }
        }
        else if (nThemeNum <= 3)
        {
            Label_WM_Title.text = Localization.Get("THEME_2");
            for (int i = 0; i < BG.Length; i++) {
                BG[i].spriteName = "worldmap_bg01";
                DragonMountain.spriteName = "worldmap_button_enddless_rock";
            }
        }
        else if (nThemeNum <= 5)
        {
            Label_WM_Title.text = Localization.Get("THEME_3");
            for (int i = 0; i < BG.Length; i++) {
                BG[i].spriteName = "worldmap_03";
                DragonMountain.spriteName = "worldmap_bg03_dragon_mountain";
            }
        }
        else if (nThemeNum <= 7)
        {
            Label_WM_Title.text = Localization.Get("THEME_4");
            for (int i = 0; i < BG.Length; i++) {
                BG[i].spriteName = "worldmap_04";
                DragonMountain.spriteName = "worldmap_bg04_dragon_mountain";
            }
        }
        else if (nThemeNum <= 9)
        {
            Label_WM_Title.text = Localization.Get("THEME_5");
            for (int i = 0; i < BG.Length; i++) {
                BG[i].spriteName = "worldmap_bg05";
                DragonMountain.spriteName = "worldmap_bg05_dragon_mountain";
            }
        }
            ThemeObject[nThemeNum].SetActive(true);
        #endregion

        // Each spot is bound, its reward box hidden, and labelled with its absolute wave number.
        // Example: theme 3, spot 0 shows 31.
        for (int i = 0; i < 10; i++)
        {
            infos[i] = new WaveInfo();
            infos[i].Setting(ThemeObject[nThemeNum].transform.Find("WAVE_Object/" + i));

            infos[i].uISprite.transform.Find("small_box").gameObject.SetActive(false);
            infos[i].Label_wave.text = string.Format("{0}", (nThemeNum * 10 + (i + 1)));

            // No stage cleared: every spot is in progress, and a reward box shows where
            // RewardStats allows.
            if (nClearStage == 0)
            {
                infos[i].uISprite.spriteName = "worldmap_spot_ing";
                if (RewardStats.isPossibleReward(nThemeNum * 10 + i + 1)) {
                    infos[i].uISprite.transform.Find("small_box").gameObject.SetActive(true);
                }
            }
            else if (nClearStage == 100)
            {
                infos[i].uISprite.transform.Find("clear_icon").gameObject.SetActive(true);
                infos[i].uISprite.spriteName = "worldmap_spot_clear";

                tPlayer.localPosition = ThemeObject[nThemeNum].transform.Find("WAVE_Object/9").gameObject.transform.localPosition;
                tPlayer.localPosition = new Vector2(tPlayer.localPosition.x, tPlayer.localPosition.y - 40);
            }
            else if (nClearStage % 10 == 0 && MonoSingleton<GameDataManager>.inst.ThemeChange == false)
            {
                Vector2 vec = ThemeObject[nThemeNum].transform.Find("WAVE_Object/0").gameObject.transform.localPosition;

                tPlayer.localPosition = vec;
                tPlayer.localPosition = new Vector2(tPlayer.localPosition.x - 150, tPlayer.localPosition.y - 40);

                tPlayer.GetComponent<TweenPosition>().from = tPlayer.localPosition;
                tPlayer.GetComponent<TweenPosition>().to = new Vector2(vec.x, vec.y - 40);

                isStageClear = true;
                MonoSingleton<GameDataManager>.inst.ThemeChange = true;
            }
            else if (nClearStage % 10 == i)
            {
                infos[i].uISprite.spriteName = "worldmap_spot_ing";

                if (isStageClear)
                {
                    tPlayer.localPosition = ThemeObject[nThemeNum].transform.Find("WAVE_Object/" + (i - 1)).gameObject.transform.localPosition;
                    tPlayer.localPosition = new Vector2(tPlayer.localPosition.x, tPlayer.localPosition.y - 40);

                    tPlayer.GetComponent<TweenPosition>().from = tPlayer.localPosition;

                    Vector2 vec = ThemeObject[nThemeNum].transform.Find("WAVE_Object/" + (i)).gameObject.transform.localPosition;

                    tPlayer.GetComponent<TweenPosition>().to = new Vector2(vec.x, vec.y - 40);
                }
                else
                {
                    tPlayer.localPosition = ThemeObject[nThemeNum].transform.Find("WAVE_Object/" + i).gameObject.transform.localPosition;
                    tPlayer.localPosition = new Vector2(tPlayer.localPosition.x, tPlayer.localPosition.y - 40);
                }
            }
            else if (i < nClearStage % 10 + 1)
            {
                infos[i].uISprite.transform.Find("clear_icon").gameObject.SetActive(true);
                infos[i].uISprite.spriteName = "worldmap_spot_clear";
            }
            else
            {
                infos[i].uISprite.spriteName = "worldmap_spot_ing";
                if(RewardStats.isPossibleReward(nThemeNum * 10 + i + 1)) {
                    infos[i].uISprite.transform.Find("small_box").gameObject.SetActive(true);
                }
            }
        }
        #endregion

        // The walk runs only after a clear, or when the branch at a multiple of ten forced
        // isStageClear.
        if(isStageClear)
        {
            StartCoroutine("PlayerMove");
        }
        ThemeObject[nThemeNum].gameObject.SetActive(true);

        // When the one-shot skill animation started by WalkFinish ends, the body and every
        // equipped weapon go back to looping Idle. The name check makes completions of other
        // animations do nothing.
        tPlayer.GetComponent<Spine.Unity.SkeletonAnimation>().state.Complete += delegate (Spine.TrackEntry track) {

            if(tPlayer.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName == "skill")
            {
                tPlayer.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Idle", true);

                for (int y = 0; y < 5; y++)
                {
                    if (CharacterItem.CheckGunEquip(string.Format("gun0{0}", y + 1).Encryption()))
                    {
                        tGun.Find("Gun0" + (y + 1)).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Idle", true);
                    }
                    if (CharacterItem.CheckSwordEquip(string.Format("sw0{0}", y + 1).Encryption()))
                    {
                        tSword.Find("Sword0" + (y + 1)).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Idle", true);
                    }
                }
            }
        };

        // Hides the shared loading overlay once the map is drawn.
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf) {
            MonoSingleton<GameDataManager>.inst.pf_Loading.SetActive(false);
        }

        Achievement_Check();
        Notice_Check();
        DailyCheck();
        Review_Check();

        NoticeReCheck();
    }

    /// <summary>
    /// Once "review" is 1 this never shows again; otherwise GameDataManager's bReview flag opens
    /// the popup and is consumed.
    /// </summary>
    void Review_Check() {
        if(PlayerPrefs.GetInt("review", 0) == 1)
        {
            return;
        }

        if(MonoSingleton<GameDataManager>.inst.bReview)
        {
            ReviewPopup.SetActive(true);
            MonoSingleton<GameDataManager>.inst.bReview = false;
        }
    }

    /// <summary>
    /// Runs only while popupstate is 0. If UTC now is past the stored "noticedaily" date (default
    /// 2018-01-01, so a first run shows it), the notice opens; otherwise popupstate moves to 1 and
    /// Update starts calling DailyCheck. Convert.ToDateTime throws on an unparsable stored string.
    /// </summary>
    void Notice_Check()
    {
        if (PlayerPrefs.GetInt("popupstate", 0) != 0)
        {
            return;
        }

        DateTime getCriteriaDate = Convert.ToDateTime(PlayerPrefs.GetString("noticedaily", "2018-01-01"));
        DateTime compareDate = DateTime.UtcNow;

        if (compareDate > getCriteriaDate)
        {
            ShowNotice();
        }
        else
        {
            PlayerPrefs.SetInt("popupstate", 1);
        }
    }

    /// <summary>
    /// Checks keys achievement1 to achievement20 and reports each one saved as 1 to GoogleService,
    /// on every run of this check.
    /// </summary>
    void Achievement_Check()
    {
        for (int i = 0; i < 20; i++)
        {
            string key = "achievement" + (i + 1);

            int nValue = PlayerPrefs.GetInt(key, 0);
            
            if (nValue == 1)
            {
                MonoSingleton<GoogleService>.inst.Achievement_Complete(i + 1);
            }
        }
    }

    // Update is called once per frame
    void Update () {

        // While popupstate is 1, DailyCheck runs each frame; once it opens the daily popup, its
        // activeSelf check stops it from opening again.
        if(PlayerPrefs.GetInt("popupstate", 0) == 1)
        {
            DailyCheck();
        }
        // The update popup is shown whenever nUpdate is 1 and it is not open, so closing it while
        // the flag is still 1 shows it again next frame.
        if (MonoSingleton<GameDataManager>.inst.nUpdate == 1 && !Updete_Popup.activeSelf)
        {
            Updete_Popup.SetActive(true);
        }
    }

    /// <summary>
    /// Draws a finished theme: spots 0-8 clear and spot 9 in progress, or all clear at 100. The
    /// player goes under spot 9 and tweens 300 units right, off the map. bMove is always true, so
    /// the walk always starts and bThemeChange is set for WalkFinish.
    /// </summary>
    void ThemeChange(int nThemeNum) {

        bool bMove = true;

        for (int i = 0; i < ThemeObject.Length; i++)
        {
            ThemeObject[i].SetActive(false);
        }

        ThemeObject[nThemeNum].SetActive(true);
        for (int i = 0; i < 10; i++)
        {
            infos[i] = new WaveInfo();
            infos[i].Setting(ThemeObject[nThemeNum].transform.Find("WAVE_Object/" + i));

            infos[i].Label_wave.text = string.Format("{0}", (nThemeNum * 10 + (i + 1)));

            if (nClearStage == 100)
            {
                infos[i].uISprite.spriteName = "worldmap_spot_clear";
            }
            else if (i == 9)
            {
                infos[i].uISprite.spriteName = "worldmap_spot_ing";
            
                tPlayer.localPosition = ThemeObject[nThemeNum].transform.Find("WAVE_Object/9").gameObject.transform.localPosition;
                tPlayer.localPosition = new Vector2(tPlayer.localPosition.x, tPlayer.localPosition.y - 40);

                tPlayer.GetComponent<TweenPosition>().from = tPlayer.localPosition;
                
                Vector2 vec = new Vector2(tPlayer.localPosition.x + 300, tPlayer.localPosition.y);
                
                tPlayer.GetComponent<TweenPosition>().to = new Vector2(vec.x, vec.y);               
            }
            else if (i < 9)
            {
                infos[i].uISprite.spriteName = "worldmap_spot_clear";
            }
            else
            {
                infos[i].uISprite.spriteName = "worldmap_spot_ing";
            }
        }
        if (bMove)
        {
            StartCoroutine("PlayerMoveThemeChange");
            bThemeChange = true;
        }
        ThemeObject[nThemeNum].gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows exactly those of the children Gun01..Gun05 and Sword01..Sword05 whose equip check
    /// passes and hides the rest, so all ten children must exist.
    /// </summary>
    public void PlayerWeaponSetting() {

        for (int i = 0; i < 5; i++)
        {
            if (CharacterItem.CheckGunEquip(string.Format("gun0{0}", i + 1).Encryption()))
            {
                tGun.Find("Gun0" + (i + 1)).gameObject.SetActive(true);
            }
            else
            {
                tGun.Find("Gun0" + (i + 1)).gameObject.SetActive(false);
            }

            if (CharacterItem.CheckSwordEquip(string.Format("sw0{0}", i + 1).Encryption()))
            {
                tSword.Find("Sword0" + (i + 1)).gameObject.SetActive(true);
            }
            else
            {
                tSword.Find("Sword0" + (i + 1)).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// isSceneChange is set before the loading-overlay check, so a click while the overlay is up
    /// still blocks later Go_Shop and Go_Game clicks.
    /// </summary>
    void Go_Shop(GameObject go)
    {
        if (isSceneChange) {
            return;
        }
        isSceneChange = true;
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf) {
            return;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        MonoSingleton<GameDataManager>.inst.Go_Scene("SHOP", false);
    }

    void Go_Rank(GameObject go)
    {

    }

    /// <summary>
    /// Opens the gold shop as a popup over the map, with no scene change and no isSceneChange
    /// guard.
    /// </summary>
    void On_Shop(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.InitMoneyCheck();
        MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Gold);
    }


    /// <summary>
    /// At stage 100 it loads the ending with no heart cost. Otherwise one heart is spent before
    /// loading the game scene, but only if the loading overlay is not already up. With no hearts
    /// the life popup opens and isSceneChange stays clear, so the player can try again.
    /// </summary>
    void Go_Game(GameObject go)
    {
        if(isSceneChange)
        {
            return;
        }

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) == 100)
        {
            isSceneChange = true;
            MonoSingleton<GameDataManager>.inst.Go_Scene("ENDING", false);
        }
        else if(HeartData.HeartNum() > 0)
        {
            isSceneChange = true;
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf) {
                return;
            }
            HeartData.HeartMinus();
            MonoSingleton<GameDataManager>.inst.Go_Scene("_game", true);
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Waits half a second, switches the body and equipped weapons to looping Walk, then starts the
    /// tween set up in Start. ResetToBeginning puts the player back at its from position.
    /// </summary>
    IEnumerator PlayerMove()
    {
        yield return new WaitForSeconds(0.5f);
        tPlayer.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Walk", true);

        for (int i = 0; i < 5; i++)
        {
            if (CharacterItem.CheckGunEquip(string.Format("gun0{0}", i + 1).Encryption()))
            {
                tGun.Find("Gun0" + (i + 1)).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Walk", true);
            }
            if (CharacterItem.CheckSwordEquip(string.Format("sw0{0}", i + 1).Encryption()))
            {
                tSword.Find("Sword0" + (i + 1)).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Walk", true);
            }
        }
        tPlayer.GetComponent<TweenPosition>().PlayForward();
        tPlayer.GetComponent<TweenPosition>().ResetToBeginning();
    }

    /// <summary>
    /// Plays the one-shot skill animation, which the Complete handler from Start turns back to
    /// Idle. StageClear is cleared so a rerun of Start does not take the theme-change branch again;
    /// with bThemeChange set, Start then draws the next theme.
    /// </summary>
    public void WalkFinish()
    {
        tPlayer.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "skill", false);

        for (int i = 0; i < 5; i++)
        {
            if (CharacterItem.CheckGunEquip(("gun0" + (i + 1)).Encryption()))
            {
                tGun.Find("Gun0" + (i + 1)).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "skill", false);
            }
            if (CharacterItem.CheckSwordEquip(("sw0" + (i + 1)).Encryption()))
            {
                tSword.Find("Sword0" + (i + 1)).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "skill", false);
            }
        }
        MonoSingleton<GameDataManager>.inst.StageClear = false;

        if (bThemeChange)
        {
            Start();
            bThemeChange = false;
        }
    }

    /// <summary>
    /// Same walk as PlayerMove, but it also clears ThemeChange. The next Start then takes the
    /// branch that walks the player in from the left of spot 0.
    /// </summary>
    IEnumerator PlayerMoveThemeChange()
    {
        yield return new WaitForSeconds(0.5f);
        tPlayer.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Walk", true);

        for (int i = 0; i < 5; i++)
        {
            if (CharacterItem.CheckGunEquip(string.Format("gun0{0}", i + 1).Encryption()))
            {
                tGun.Find("Gun0" + (i + 1)).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Walk", true);
            }
            if (CharacterItem.CheckSwordEquip(string.Format("sw0{0}", i + 1).Encryption()))
            {
                tSword.Find("Sword0" + (i + 1)).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Walk", true);
            }
        }

        tPlayer.GetComponent<TweenPosition>().PlayForward();
        tPlayer.GetComponent<TweenPosition>().ResetToBeginning();
        MonoSingleton<GameDataManager>.inst.ThemeChange = false;
    }

    private void ALL_INIT_PopupShow(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // The Box child is hidden before the popup opens, so it always starts without that box.
        MonoSingleton<GameDataManager>.inst.ALL_INIT_Popup.transform.Find("newPanel/Box").gameObject.SetActive(false);
        MonoSingleton<GameDataManager>.inst.ALL_INIT_Popup.SetActive(true);
    }

    private void DailyPopupShow(GameObject go) {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        DailyPopup.SetActive(true);
    }

    /// <summary>
    /// Returns while popupstate is 0 (the notice step comes first), while the daily popup is open,
    /// or while any back-button action is queued, i.e. another popup is up. If UTC now is past the
    /// stored "DailyTime" (default 2018-01-01), it shows the alarm and popup with popupstate 1;
    /// otherwise it sets 2, which stops the per-frame checks in Update.
    /// </summary>
    void DailyCheck()
    {
        if (PlayerPrefs.GetInt("popupstate", 0) == 0)
        {
            return;
        }

        if (DailyPopup.activeSelf)
        {
            return;
        }

        if (MonoSingleton<GameDataManager>.inst.BackButtonAction.Count > 0) {
            return;
        }

        DateTime compareTime = DateTime.UtcNow;
        DateTime nextTime = compareTime;
        nextTime = nextTime.AddDays(1);

        DateTime getDate = Convert.ToDateTime(PlayerPrefs.GetString("DailyTime", "2018-01-01"));
        if (compareTime > getDate)
        {
            PlayerPrefs.SetInt("popupstate", 1);
            DailyAlarm.SetActive(true);
            DailyPopupShow(null);
        }
        else
        {
            PlayerPrefs.SetInt("popupstate", 2);
            DailyAlarm.SetActive(false);
        }
    }

    private void ShowNotice()
    {
        NoticePopup.SetActive(true);
    }

    void Send_Init()
    {
        Init_Popup.SetActive(true);
    }

    /// <summary>
    /// Rechecks the daily state on both pause and resume. The banner hides on pause, and ads turn
    /// back on at resume only when "admob3" is 1.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        DailyCheck();

        if (pause)
        {
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
        }
        else
        {
            if (PlayerPrefs.GetInt("admob3", 0) == 1)
            {
                MonoSingleton<AdmobManager>.inst.AdmobOn();
            }
        }
    }

    /// <summary>
    /// Skipped when offline. Otherwise sends a login packet with the local user id and name joined
    /// by a comma, encrypted with EncryptAES, plus the game version; the reply goes to
    /// NoticeDataInfo.
    /// </summary>
    void NoticeReCheck()
    {
       
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        Hashtable parameter = NetworkManager.CreatePacket(NetworkStringKeys.Game.login);

        string serverPayload = string.Format("{0},{1}", Social.localUser.id, Social.localUser.userName);
      
        parameter.Add("Property", serverPayload.EncryptAES(true));
        parameter.Add("Ver", MonoSingleton<GameDataManager>.inst.Version);
        NetworkManager.NetworkProcess process = new NetworkManager.NetworkProcess("galsafen", parameter, NoticeDataInfo);
        MonoSingleton<NetworkManager>.inst.StartProcess(process);
    }   

    void NoticeDataInfo(NetworkManager.NetworkProcess process) {
        // NoticeManager parses the reply only when it carries a "notice" key.
        if (process._responseJson["notice"] != null) {
            NoticeManager.sharedInstance.Parse(process._responseJson);
        }
    }

    /// <summary>
    /// Binds one map spot: its own UISprite plus the UILabel on its child named Label, which must
    /// exist.
    /// </summary>
    class WaveInfo
    {
        public UISprite uISprite;
        public UILabel Label_wave;

        public void Setting(Transform tWave)
        {
            uISprite = tWave.GetComponent<UISprite>();
            Label_wave = tWave.Find("Label").GetComponent<UILabel>();
        }
    }
}
