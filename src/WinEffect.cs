/*
 * Runs the stage-victory screen. Each time the component is enabled, OnEnable pays the stage prize
 * and reports the clear. Then, keyed on the zero-based stage index from GameDataManager, it opens
 * a chapter banner, unlock popups for units, skills and weapons, a reward box and a package offer,
 * and reveals the result panel. Every popup it opens adds one to nNewPopup, and its close handler
 * subtracts one; that handler comes in a button form taking a GameObject and a back-key form
 * taking no arguments, and RewardEvent subtracts one when the box finishes. Back-key handlers are
 * registered with GameDataManager as System.Action delegates when a popup opens and removed
 * through a new delegate for the same method when it closes. Stage values and prizes arrive as
 * strings that go through TextMeshExtension.Descryption before int.Parse, and the buttons leave
 * for the WORLD, SHOP, _game or ENDING scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Has no Awake or Start: all wiring and state resets happen in OnEnable, so each enable runs the
/// whole victory setup again, and every inspector reference used there must be set before the first
/// enable.
/// </summary>
public class WinEffect : MonoBehaviour
{
    /// <summary>
    /// WinGuard is the default header; on stage indices 19, 39, 59, 79 and 99 OnEnable hides it and
    /// shows WinChapter with the title and number labels below filled in.
    /// </summary>
    public GameObject   WinGuard;
    public GameObject   WinChapter;
    public UILabel      Label_WinChapterTitle;
    public UILabel      Label_WinChapterNum;

    /// <summary>
    /// Shows the same sum that OnEnable passes to MoneyData.SetValue: the stage prize plus
    /// GameDataManager.clearPrize.
    /// </summary>
    public UILabel      txt_Get;
    /// <summary>
    /// Each unlock branch in OnEnable hides this panel, and OnEnable shows it again near its end
    /// for every stage except index 99.
    /// </summary>
    public GameObject   ResultPopup;

    /// <summary>
    /// Assigned in OnEnable. btn_Shop and the three popup shop buttons all call OnShopMain, which
    /// tells them apart by comparing the clicked GameObject.
    /// </summary>
    public UIEventListener btn_Quit;
    public UIEventListener btn_Play;
    public UIEventListener btn_Shop;
    public UIEventListener btn_ChPopupShop;
    public UIEventListener btn_WpPopupShop;
    public UIEventListener btn_SkPopupShop;

    /// <summary>
    /// Added to this GameObject on the first OnEnable and reused afterwards. It plays the win
    /// jingle and the box sounds, and it is registered with VolumeManager from OnEnable until
    /// OnDisable.
    /// </summary>
    AudioSource     source_Effect;
    /// <summary>
    /// One clip is picked at random on each enable, so the array needs at least one entry.
    /// </summary>
    public AudioClip[] clip_win;
    /// <summary>
    /// Shown on stage index 7 only. No back-key handler is registered for it, so only
    /// Btn_NewObjectExit closes it.
    /// </summary>
    public GameObject   newObjectPopup;
    public UIEventListener Btn_NewObjectExit;

    public GameObject CharacterOpenPopup;
    public UIEventListener Btn_ChPopupExit;

    public GameObject SkillOpenPopup;
    public UIEventListener Btn_SkPopupExit;

    public GameObject WeaponOpenPopup;
    public UIEventListener Btn_WeaponPopupExit;

    public GameObject RewardOpenPopup;
    public Spine.Unity.SkeletonAnimation Reward_Box;
    /// <summary>
    /// Indexed by reward item value minus one, so item 1 uses entry 0 and item 11 uses entry 10.
    /// The array must reach the highest item value RewardStats returns.
    /// </summary>
    public GameObject[] go_RewardObject;
    /// <summary>
    /// RewardEvent replaces this reference with the "Label" child of the chosen reward object, so
    /// after the first claim it no longer points to the inspector-assigned label.
    /// </summary>
    public UILabel Label_RewardCount;
    public UILabel Label_Reward;
    public UIEventListener Btn_GetReward;
    public ParticleSystem SmokeParticle;
    
    public AudioClip    audioBoxShow;
    public AudioClip    audioBoxOpen;

    /// <summary>
    /// Counts the unlock and reward popups still open. OnEnable zeroes it and adds one per popup;
    /// each close handler and the end of RewardEvent subtract one; Victory_Call1 and Victory_Call2
    /// wait for it to reach zero. Stage index 3 opens a unit and a skill popup, leaving it at 2,
    /// plus one more if isPossibleReward passes for that stage.
    /// </summary>
    private int nNewPopup;
    /// <summary>
    /// Set to true whenever OnEnable opens a package offer; OnEnable never sets it back to false.
    /// </summary>
    private bool bPackagePopup;
    /// <summary>
    /// Set on the first reward claim, so a button tap and a back-key press can't both start
    /// RewardEvent and pay the box twice; OnEnable clears it for the next box.
    /// </summary>
    private bool isReward;

    /// <summary>
    /// Click handler for Btn_GetReward. It unregisters BackGetReward so that handler is not left in
    /// GameDataManager's back-key list once the box has been claimed.
    /// </summary>
    void GetReward(GameObject go)
    {
        if (isReward)
            return;
        isReward = true;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // Under C# delegate equality, a new delegate for the same method on the same instance
        // compares equal to the one added in OnEnable, which is what lets this call find the
        // registration.
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackGetReward));

        // The coroutine is started by its name, so renaming RewardEvent without changing this
        // string and the one in BackGetReward stops the box from opening.
        StartCoroutine("RewardEvent");
    }

    /// <summary>
    /// Back-key twin of GetReward with identical steps. It takes no argument because
    /// GameDataManager's back-key list holds System.Action delegates.
    /// </summary>
    void BackGetReward()
    {
        if (isReward)
            return;
        isReward = true;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackGetReward));

        StartCoroutine("RewardEvent");
    }

    /// <summary>
    /// Plays the box-opening sequence and pays the reward. It runs about 1 second of the
    /// non-looping "base001" animation, then the open sound and the payout, then 0.5 seconds, then
    /// the looping "base1-1" animation for 2 seconds before the popup closes: about 3.5 seconds in
    /// all. WaitForSeconds uses scaled time, which is one reason OnEnable forces Time.timeScale to
    /// 1 first.
    /// </summary>
    IEnumerator RewardEvent()
    {
        Reward_Box.state.SetAnimation(0, "base001", false);
        yield return new WaitForSeconds(1.0f);

        source_Effect.PlayOneShot(audioBoxOpen, VolumeManager.volume_SOUND);

        RwData RewardData = new RwData();
        // Runs only after a tap, and every tap comes after OnEnable has called ClearCurrentStage,
        // so this reads the stage value as that call left it. int.Parse throws if the Descryption
        // result is not a plain integer.
        RewardData = RewardStats.GetRewardData(int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())));

        // Item value 0 means no item: no object, no smoke and no payout, but the animation, waits
        // and close still run.
        if (int.Parse(TextMeshExtension.Descryption(RewardData.RewardItem)) != 0)
        {
            // Example: RewardItem 2 activates go_RewardObject[1] and, through the switch below,
            // goes to MoneyData.
            go_RewardObject[int.Parse(TextMeshExtension.Descryption(RewardData.RewardItem)) - 1].SetActive(true);
            Label_RewardCount = go_RewardObject[int.Parse(TextMeshExtension.Descryption(RewardData.RewardItem)) - 1].transform.Find("Label").GetComponent<UILabel>();
            Label_RewardCount.text = TextMeshExtension.Descryption(RewardData.RewardCount);

            SmokeParticle.gameObject.SetActive(true);

            // Item 1 adds hearts by the parsed count, and item 2 passes the count string unparsed
            // to MoneyData.SetValue. Items 3 to 11 become Cross_ItemManager.ItemType by
            // subtracting 3, so item 3 is type 0 and item 11 is type 8. Any other nonzero value
            // shows its object but pays nothing.
            switch (int.Parse(TextMeshExtension.Descryption(RewardData.RewardItem)))
            {
                case 1:
                    HeartData.GetHeartUP(int.Parse(TextMeshExtension.Descryption(RewardData.RewardCount)));
                    break;
                case 2:
                    MoneyData.SetValue(TextMeshExtension.Descryption(RewardData.RewardCount));
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                    Cross_ItemManager.GetItem((Cross_ItemManager.ItemType)(int.Parse(TextMeshExtension.Descryption(RewardData.RewardItem)) - 3), int.Parse(TextMeshExtension.Descryption(RewardData.RewardCount)));
                    break;
            }
        }
        yield return new WaitForSeconds(0.5f);

        Reward_Box.state.SetAnimation(0, "base1-1", true);
        yield return new WaitForSeconds(2.0f);

        // Closing the popup and decrementing nNewPopup last means a Victory_Call wait is released
        // only after the full animation has played.
        RewardOpenPopup.SetActive(false);
        nNewPopup--;
    }
    /// <summary>
    /// Runs each time the object is enabled, and its order matters. The AudioSource must exist
    /// before it is configured and played, and nNewPopup must be zeroed before the unlock branches
    /// add to it. The final-stage block must also return before ResultPopup is revealed and
    /// StageClear is set.
    /// </summary>
    void OnEnable() {
        // The null check keeps re-enables from adding a second AudioSource to the same GameObject.
        if (source_Effect == null) {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }

        // Registered before any popup handler. OnMain, BackOnMain, OnShopMain and both
        // scene-loading paths of OnGameMain remove it.
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackOnMain));

        // Forces normal time so WaitForSeconds in RewardEvent completes even if gameplay left time
        // scaled down or paused.
        Time.timeScale              = 1;

        source_Effect.playOnAwake   = false;
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
        // The int overload of Random.Range excludes its maximum, so any index from 0 to
        // clip_win.Length - 1 can come out. With an empty array, Range(0, 0) returns 0 and
        // indexing fails.
        SoundPlayManager.playClip(source_Effect, clip_win[UnityEngine.Random.Range(0, clip_win.Length)]);

        // Plain assignment replaces each onClick delegate, so enabling again does not attach the
        // handlers twice.
        btn_Quit.onClick = OnMain;
        btn_Play.onClick = OnGameMain;
        btn_Shop.onClick = OnShopMain;
        btn_ChPopupShop.onClick = OnShopMain;
        btn_WpPopupShop.onClick = OnShopMain;
        btn_SkPopupShop.onClick = OnShopMain;

        // The prize is looked up by zero-based stage index in RespawnData.prize. Example: an entry
        // of "100" and a clearPrize of "50" give 150, which is sent to MoneyData.SetValue and
        // shown in txt_Get as "150".
        string CheckOutPrize = TextMeshExtension.Descryption(RespawnData.prize[int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()))]);

        MoneyData.SetValue((int.Parse(CheckOutPrize) + int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.clearPrize))).ToString());

        // Saving at once writes the zeroed WaveDie value to disk instead of leaving it to
        // PlayerPrefs' own save on quit.
        PlayerPrefs.SetInt("WaveDie", 0);
        PlayerPrefs.Save();

        txt_Get.text = (int.Parse(CheckOutPrize) + int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.clearPrize))).ToString();
        Debug.Log("WinEffect Save?");

        Btn_NewObjectExit.onClick = NewObjectPopupClose;

        Btn_ChPopupExit.onClick = ChPopupClose;
        Btn_SkPopupExit.onClick = SkPopupClose;
        Btn_WeaponPopupExit.onClick = WeaponPopupClose;

        // Both are reset here because the component is reused across victories; isReward must be
        // false again for the new box to be claimable.
        nNewPopup = 0;
        isReward = false;

        // Parsed once and used for every branch below; Label_Reward later reads GetCurrentStage
        // again on its own.
        int nGetStage = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()));
        // GoogleService gets the one-based stage number: index 0 reports 1 and index 99 reports
        // 100.
        MonoSingleton<GoogleService>.inst.Stage_Clear2(nGetStage + 1);

        #region CHAPTER
        // Indices 19, 39, 59, 79 and 99 are the 20th, 40th, 60th, 80th and 100th stages counting
        // from one. The title is localized, while the number label is a fixed English string.
        if (nGetStage == 19)
        {
            WinGuard.SetActive(false);
            WinChapter.SetActive(true);

            Label_WinChapterTitle.text = Localization.Get("THEME_1");
            Label_WinChapterNum.text = "Chapter 1";
        }
        else if (nGetStage == 39)
        {
            WinGuard.SetActive(false);
            WinChapter.SetActive(true);

            Label_WinChapterTitle.text = Localization.Get("THEME_2");
            Label_WinChapterNum.text = "Chapter 2";
        }
        else if (nGetStage == 59)
        {
            WinGuard.SetActive(false);
            WinChapter.SetActive(true);

            Label_WinChapterTitle.text = Localization.Get("THEME_3");
            Label_WinChapterNum.text = "Chapter 3";
        }
        else if (nGetStage == 79)
        {
            WinGuard.SetActive(false);
            WinChapter.SetActive(true);

            Label_WinChapterTitle.text = Localization.Get("THEME_4");
            Label_WinChapterNum.text = "Chapter 4";
        }
        else if (nGetStage == 99)
        {
            WinGuard.SetActive(false);
            WinChapter.SetActive(true);

            Label_WinChapterTitle.text = Localization.Get("THEME_5");
            Label_WinChapterNum.text = "Chapter 5";
        }
        #endregion

        // UNLOCK
        if (nGetStage == 0)
        {
            // This else-if chain opens at most one unlock, and index 3 is its only branch that
            // opens two popups and adds 2 to nNewPopup. The weapon chains below are separate ifs
            // and can add a popup to the same stage.
            ResultPopup.SetActive(false);

            // The name label joins the unit and OPEN strings with a space. NEW_UNIT is formatted
            // with the one-based stage, so index 0 fills its placeholder with 1.
            CharacterOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("UNIT_1") + " " + Localization.Get("OPEN");
            CharacterOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = string.Format(Localization.Get("NEW_UNIT"), nGetStage + 1);

            CharacterOpenPopup.transform.Find("MAIN/SPINE_DATA/UNIT_1").gameObject.SetActive(true);

            CharacterOpenPopup.SetActive(true);
            // Registered after BackOnMain. BackChPopupClose removes it when the popup closes by
            // back key, and ChPopupClose does the same for the button.
            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackChPopupClose));

            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE016_COMPLET);

            nNewPopup++;
        }
        else if (nGetStage == 1)
        {
            ResultPopup.SetActive(false);

            CharacterOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("UNIT_2") + " " + Localization.Get("OPEN");
            CharacterOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = string.Format(Localization.Get("NEW_UNIT"), nGetStage + 1);

            CharacterOpenPopup.transform.Find("MAIN/SPINE_DATA/UNIT_2").gameObject.SetActive(true);

            CharacterOpenPopup.SetActive(true);
            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackChPopupClose));

            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE017_ZOMBIE);

            nNewPopup++;
        }
        else if (nGetStage == 2)
        {
            ResultPopup.SetActive(false);

            CharacterOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("UNIT_3") + " " + Localization.Get("OPEN");
            CharacterOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = string.Format(Localization.Get("NEW_UNIT"), nGetStage + 1);

            CharacterOpenPopup.transform.Find("MAIN/SPINE_DATA/UNIT_3").gameObject.SetActive(true);

            CharacterOpenPopup.SetActive(true);
            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackChPopupClose));

            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE018_BIRD);

            nNewPopup++;
        }
        else if (nGetStage == 3)
        {
            ResultPopup.SetActive(false);

            // Index 3 shows the UNIT_5 texts and Spine object and index 4 shows the UNIT_4 ones,
            // so the unlock order does not follow the unit numbers.
            CharacterOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("UNIT_5") + " " + Localization.Get("OPEN");
            CharacterOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = string.Format(Localization.Get("NEW_UNIT"), nGetStage + 1);

            CharacterOpenPopup.transform.Find("MAIN/SPINE_DATA/UNIT_5").gameObject.SetActive(true);

            CharacterOpenPopup.SetActive(true);
            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackChPopupClose));

            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE018_ROBOT);

            nNewPopup++;

            // Stage index 3 also fills and shows SkillOpenPopup, so both popups are open together
            // and each needs its own close.
            SkillOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL_OPEN");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = Localization.Get("SKILL_2");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL") + "\n" + Localization.Get("SKILL_2_INFO");
            SkillOpenPopup.transform.Find("MAIN/SkillICON").GetComponent<UISprite>().spriteName = "skills_bird";

            // Passes a fixed string literal to SkillDataStats.SetSkillLevel as it stands, then
            // equips the right skill slot with the value 1 run through
            // TextMeshExtension.Encryption. Index 8 does the same with its own literal and 2.
            SkillDataStats.SetSkillLevel("*75U");
            CharacterItem.SetSkillRightEquip(TextMeshExtension.Encryption(1.ToString()));

            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE007);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackSkPopupClose));

            SkillOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 4)
        {
            ResultPopup.SetActive(false);

            CharacterOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("UNIT_4") + " " + Localization.Get("OPEN");
            CharacterOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = string.Format(Localization.Get("NEW_UNIT"), nGetStage + 1);

            CharacterOpenPopup.transform.Find("MAIN/SPINE_DATA/UNIT_4").gameObject.SetActive(true);

            CharacterOpenPopup.SetActive(true);
            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackChPopupClose));

            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE019_CAT);

            nNewPopup++;
        }
        else if (nGetStage == 7)
        {
            // Opens newObjectPopup without registering a back-key handler, so only its exit button
            // can bring nNewPopup back down.
            ResultPopup.SetActive(false);

            newObjectPopup.SetActive(true);

            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE006);

            nNewPopup++;
        }
        else if (nGetStage == 8)
        {
            ResultPopup.SetActive(false);

            SkillOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL_OPEN");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = Localization.Get("SKILL_3");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL") + "\n" + Localization.Get("SKILL_3_INFO");
            SkillOpenPopup.transform.Find("MAIN/SkillICON").GetComponent<UISprite>().spriteName = "skills_hurricane";

            SkillDataStats.SetSkillLevel("</+Vr{'");
            CharacterItem.SetSkillRightEquip(TextMeshExtension.Encryption(2.ToString()));

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackSkPopupClose));

            SkillOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 16)
        {
            // From here on, skill branches only fill the labels and sprite and show the popup;
            // unlike indices 3 and 8, they change no skill level or equipment in this method.
            ResultPopup.SetActive(false);

            SkillOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL_OPEN");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = Localization.Get("SKILL_4");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL") + "\n" + Localization.Get("SKILL_4_INFO");
            SkillOpenPopup.transform.Find("MAIN/SkillICON").GetComponent<UISprite>().spriteName = "skills_blood";

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackSkPopupClose));

            SkillOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 26)
        {
            ResultPopup.SetActive(false);

            SkillOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL_OPEN");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = Localization.Get("SKILL_5");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL") + "\n" + Localization.Get("SKILL_5_INFO");
            SkillOpenPopup.transform.Find("MAIN/SkillICON").GetComponent<UISprite>().spriteName = "skills_wall";

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackSkPopupClose));

            SkillOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 35)
        {
            ResultPopup.SetActive(false);

            SkillOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL_OPEN");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = Localization.Get("SKILL_6");
            SkillOpenPopup.transform.Find("MAIN/SkillICON").GetComponent<UISprite>().spriteName = "skills_btrab";
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL") + "\n" + Localization.Get("SKILL_6_INFO");

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackSkPopupClose));

            SkillOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 40)
        {
            ResultPopup.SetActive(false);

            SkillOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL_OPEN");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = Localization.Get("SKILL_7");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL") + "\n" + Localization.Get("SKILL_7_INFO");
            SkillOpenPopup.transform.Find("MAIN/SkillICON").GetComponent<UISprite>().spriteName = "skills_immotal";

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackSkPopupClose));

            SkillOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 46)
        {
            ResultPopup.SetActive(false);

            SkillOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL_OPEN");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = Localization.Get("SKILL_8");
            SkillOpenPopup.transform.Find("MAIN/SkillICON").GetComponent<UISprite>().spriteName = "skills_meteor";
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL") + "\n" + Localization.Get("SKILL_8_INFO");

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackSkPopupClose));

            SkillOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 53)
        {
            ResultPopup.SetActive(false);

            SkillOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL_OPEN");
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label").GetComponent<UILabel>().text = Localization.Get("SKILL_9");
            SkillOpenPopup.transform.Find("MAIN/SkillICON").GetComponent<UISprite>().spriteName = "skills_car";
            SkillOpenPopup.transform.Find("MAIN/TEXT/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_SKILL") + "\n" + Localization.Get("SKILL_9_INFO");

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackSkPopupClose));

            SkillOpenPopup.SetActive(true);
            nNewPopup++;
        }

        // A separate if, so it runs whatever the chains above did. Hiding Play and moving Quit to
        // (0, -180) leaves Quit as the only exit; the Vector2 converts to a Vector3 with a z of 0.
        // bReview is set on GameDataManager for other code to read.
        if(nGetStage == 12)
        {
            btn_Quit.transform.localPosition = new Vector2(0, -180);
            btn_Play.gameObject.SetActive(false);

            MonoSingleton<GameDataManager>.inst.bReview = true;
        }

        if (nGetStage == 14)
        {
            // Gun unlocks (indices 14, 29, 49, 69) and sword unlocks (19, 34, 54, 74, in the
            // separate chain below) share WeaponOpenPopup. They differ only in activating its
            // MAIN/GUN or MAIN/SWORD group.
            ResultPopup.SetActive(false);

            WeaponOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON_OPEN");
            WeaponOpenPopup.transform.Find("MAIN/GUN/GunICON").GetComponent<UISprite>().spriteName = "weapon_gun_icon_02";
            WeaponOpenPopup.transform.Find("MAIN/GUN/Label").GetComponent<UILabel>().text = Localization.Get("GUN_2");
            WeaponOpenPopup.transform.Find("MAIN/GUN/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON") + "\n" + Localization.Get("GUN_2_INFO");

            WeaponOpenPopup.transform.Find("MAIN/GUN").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackWeaponPopupClose));

            WeaponOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 29)
        {
            ResultPopup.SetActive(false);

            WeaponOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON_OPEN");
            WeaponOpenPopup.transform.Find("MAIN/GUN/GunICON").GetComponent<UISprite>().spriteName = "weapon_gun_icon_03";
            WeaponOpenPopup.transform.Find("MAIN/GUN/Label").GetComponent<UILabel>().text = Localization.Get("GUN_3");
            WeaponOpenPopup.transform.Find("MAIN/GUN/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON") + "\n" + Localization.Get("GUN_3_INFO");

            WeaponOpenPopup.transform.Find("MAIN/GUN").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackWeaponPopupClose));

            WeaponOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 49)
        {
            ResultPopup.SetActive(false);

            WeaponOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON_OPEN");
            WeaponOpenPopup.transform.Find("MAIN/GUN/GunICON").GetComponent<UISprite>().spriteName = "weapon_gun_icon_04";
            WeaponOpenPopup.transform.Find("MAIN/GUN/Label").GetComponent<UILabel>().text = Localization.Get("GUN_4");
            WeaponOpenPopup.transform.Find("MAIN/GUN/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON") + "\n" + Localization.Get("GUN_4_INFO");

            WeaponOpenPopup.transform.Find("MAIN/GUN").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackWeaponPopupClose));

            WeaponOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 69)
        {
            ResultPopup.SetActive(false);

            WeaponOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON_OPEN");
            WeaponOpenPopup.transform.Find("MAIN/GUN/GunICON").GetComponent<UISprite>().spriteName = "weapon_gun_icon_05";
            WeaponOpenPopup.transform.Find("MAIN/GUN/Label").GetComponent<UILabel>().text = Localization.Get("GUN_5");
            WeaponOpenPopup.transform.Find("MAIN/GUN/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON") + "\n" + Localization.Get("GUN_5_INFO");

            WeaponOpenPopup.transform.Find("MAIN/GUN").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackWeaponPopupClose));

            WeaponOpenPopup.SetActive(true);
            nNewPopup++;
        }

        // Index 19 also hits the chapter banner above, so that victory shows the chapter header
        // together with the sword popup.
        if (nGetStage == 19)
        {
            ResultPopup.SetActive(false);

            WeaponOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON_OPEN");
            WeaponOpenPopup.transform.Find("MAIN/SWORD/SwordICON").GetComponent<UISprite>().spriteName = "weapon_sword_icon_02";
            WeaponOpenPopup.transform.Find("MAIN/SWORD/Label").GetComponent<UILabel>().text = Localization.Get("SWORD_2");
            WeaponOpenPopup.transform.Find("MAIN/SWORD/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON") + "\n" + Localization.Get("SWORD_2_INFO");

            WeaponOpenPopup.transform.Find("MAIN/SWORD").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackWeaponPopupClose));

            WeaponOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 34)
        {
            ResultPopup.SetActive(false);

            WeaponOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON_OPEN");
            WeaponOpenPopup.transform.Find("MAIN/SWORD/SwordICON").GetComponent<UISprite>().spriteName = "weapon_sword_icon_03";
            WeaponOpenPopup.transform.Find("MAIN/SWORD/Label").GetComponent<UILabel>().text = Localization.Get("SWORD_3");
            WeaponOpenPopup.transform.Find("MAIN/SWORD/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON") + "\n" + Localization.Get("SWORD_3_INFO");

            WeaponOpenPopup.transform.Find("MAIN/SWORD").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackWeaponPopupClose));

            WeaponOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 54)
        {
            ResultPopup.SetActive(false);

            WeaponOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON_OPEN");
            WeaponOpenPopup.transform.Find("MAIN/SWORD/SwordICON").GetComponent<UISprite>().spriteName = "weapon_sword_icon_04";
            WeaponOpenPopup.transform.Find("MAIN/SWORD/Label").GetComponent<UILabel>().text = Localization.Get("SWORD_4");
            WeaponOpenPopup.transform.Find("MAIN/SWORD/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON") + "\n" + Localization.Get("SWORD_4_INFO");

            WeaponOpenPopup.transform.Find("MAIN/SWORD").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackWeaponPopupClose));

            WeaponOpenPopup.SetActive(true);
            nNewPopup++;
        }
        else if (nGetStage == 74)
        {
            ResultPopup.SetActive(false);

            WeaponOpenPopup.transform.Find("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON_OPEN");
            WeaponOpenPopup.transform.Find("MAIN/SWORD/SwordICON").GetComponent<UISprite>().spriteName = "weapon_sword_icon_05";
            WeaponOpenPopup.transform.Find("MAIN/SWORD/Label").GetComponent<UILabel>().text = Localization.Get("SWORD_5");
            WeaponOpenPopup.transform.Find("MAIN/SWORD/Label2").GetComponent<UILabel>().text = Localization.Get("NEW_WEAPON") + "\n" + Localization.Get("SWORD_5_INFO");

            WeaponOpenPopup.transform.Find("MAIN/SWORD").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackWeaponPopupClose));

            WeaponOpenPopup.SetActive(true);
            nNewPopup++;
        }

        // Reward
        if (RewardStats.isPossibleReward(nGetStage + 1))
        {
            // isPossibleReward receives the one-based stage number. When it passes, the box sound
            // plays and the popup opens, and both the back key and Btn_GetReward lead to the same
            // RewardEvent.
            source_Effect.PlayOneShot(audioBoxShow, VolumeManager.volume_SOUND);

            RewardOpenPopup.SetActive(true);

            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(new System.Action(BackGetReward));

            Btn_GetReward.onClick = GetReward;

            // Read before the ClearCurrentStage call at the end of OnEnable; index 4 fills
            // REWARD's placeholder with 5.
            Label_Reward.text = string.Format(Localization.Get("REWARD"), int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) + 1);

            nNewPopup++;
        }

        // GPGS
        if (nGetStage == 19)
        {
            // Records achievements for the first four chapter ends; index 99 records its own in
            // the final-stage block.
            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE0014_ONCHAPTER);
        }
        else if (nGetStage == 39)
        {
            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE0015_TOCHAPTER);
        }
        else if (nGetStage == 59)
        {
            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE012_TRIPLECHAPTER);
        }
        else if (nGetStage == 79)
        {
            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE013_QUADRACHAPTER);
        }

        // The final stage records the stage, so the reward box reads the last row, then shows the
        // story object and returns early. It skips the package offer, the ResultPopup reveal and
        // the StageClear flag.
        if (nGetStage == 99)
        {
            ResultPopup.SetActive(false);
            MonoSingleton<GameDataManager>.inst.ClearCurrentStage();

            MonoSingleton<GameInterface>.inst.go_Story.SetActive(true);
            // The story's tap plays the ending. EndingOff leaves the recorded stage at its cap.
            MonoSingleton<GameInterface>.inst.go_Story.GetComponent<UIEventListener>().onClick = OnEnding;
            MonoSingleton<GoogleService>.inst.Achievement_Complete((int)GoogleService.AchievementKind.ACHIVE024_ALLCHAPTERCLEAR);

            return;
        }

        // Exact indices are checked first and the ranges only after, so 9, 19, 29, 39, 49, 59, 69,
        // 79 and 89 never fall into a range. Index 29 offers only when InitMoneyCheck passes;
        // otherwise it offers nothing, since the chain stops at its match.
        if (nGetStage == 9)
        {
            MonoSingleton<GameDataManager>.inst.GoldPackageOn();
            bPackagePopup = true;
        }
        else if (nGetStage == 19)
        {
            MonoSingleton<GameDataManager>.inst.ADRemovePackageOn();
            bPackagePopup = true;
        }
        else if (nGetStage == 29)
        {
            if (MonoSingleton<GameDataManager>.inst.InitMoneyCheck())
            {
                MonoSingleton<GameDataManager>.inst.AllInitPopupOn();
                bPackagePopup = true;
            }
        }
        else if (nGetStage == 39)
        {
            MonoSingleton<GameDataManager>.inst.BagPackageOn();
            bPackagePopup = true;
        }
        else if (nGetStage == 49)
        {
            MonoSingleton<GameDataManager>.inst.DirectPackageBOn();
            bPackagePopup = true;
        }
        else if (nGetStage == 59)
        {
            MonoSingleton<GameDataManager>.inst.BagPackageOn();
            bPackagePopup = true;
        }
        else if (nGetStage == 69)
        {
            MonoSingleton<GameDataManager>.inst.BikingPackageOn();
            bPackagePopup = true;
        }
        else if (nGetStage == 79)
        {
            MonoSingleton<GameDataManager>.inst.BikingPackageOn();
            bPackagePopup = true;
        }
        else if (nGetStage == 89)
        {
            MonoSingleton<GameDataManager>.inst.BikingPackageOn();
            bPackagePopup = true;
        }
        else if (nGetStage > 54)
        {
            MonoSingleton<GameDataManager>.inst.DirectPackageCOn();
            bPackagePopup = true;
        }
        else if (nGetStage > 36)
        {
            MonoSingleton<GameDataManager>.inst.DirectPackageBOn();
            bPackagePopup = true;
        }
        else if (nGetStage > 9)
        {
            MonoSingleton<GameDataManager>.inst.DirectPackageAOn();
            bPackagePopup = true;
        }

        // Sets GameDataManager's MaxPoint and nSetPoint to the same pair EndingOff writes; the
        // final stage returns before this point and gets them from EndingOff instead.
        MonoSingleton<GameDataManager>.inst.MaxPoint = 125.0f;
        MonoSingleton<GameDataManager>.inst.nSetPoint = 0.0f;

        // Runs for every stage but index 99, after all the branches above. The Black child is then
        // scaled with GameDataManager.GetScale.
        ResultPopup.SetActive(true);
        ResultPopup.transform.Find("Black").gameObject.transform.localScale = MonoSingleton<GameDataManager>.inst.GetScale();

        // ClearCurrentStage comes after every read of the current stage in this method, so
        // everything above sees the value of the stage just won. RewardEvent and OnGameMain run
        // later and see whatever this call leaves.
        MonoSingleton<GameDataManager>.inst.ClearCurrentStage();
        MonoSingleton<GameDataManager>.inst.StageClear = true;
    }

    /// <summary>
    /// Yields at the end of each frame until nNewPopup returns to zero, or ends at once if it
    /// already is; Victory_Call2 has the same body.
    /// </summary>
    IEnumerator Victory_Call1()
    {
        while (nNewPopup != 0)
        {
            yield return new WaitForEndOfFrame();
        }
    }
    
    IEnumerator Victory_Call2()
    {
        while (nNewPopup != 0)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Public so other components can run the same reset; OnEnding calls it before loading ENDING.
    /// </summary>
    public void EndingOff()
    {
        MonoSingleton<GameDataManager>.inst.MaxPoint = 125.0f;
        MonoSingleton<GameDataManager>.inst.nSetPoint = 0.0f;

        MonoSingleton<GameDataManager>.inst.ClearCurrentStage();
    }

    /// <summary>
    /// Click handler set on the story object by the final-stage block. EndingOff runs before the
    /// scene change so its reset lands first.
    /// </summary>
    void OnEnding(GameObject go)
    {
        EndingOff();
        MonoSingleton<GameDataManager>.inst.Go_Scene("ENDING", false);
    }

    /// <summary>
    /// No back-key removal here, because the stage 7 branch registers none for this popup.
    /// </summary>
    void NewObjectPopupClose(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        newObjectPopup.SetActive(false);
        nNewPopup--;
    }
    
    /// <summary>
    /// Button close for the unit popup; BackChPopupClose is the back-key form. Both unregister the
    /// back-key handler first, so it is not left pointing at a hidden popup, then play the click,
    /// hide the popup and decrement nNewPopup. The skill and weapon pairs below follow the same
    /// pattern.
    /// </summary>
    void ChPopupClose(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackChPopupClose));
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        CharacterOpenPopup.SetActive(false);
        nNewPopup--;
    }

    void BackChPopupClose()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackChPopupClose));
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        CharacterOpenPopup.SetActive(false);
        nNewPopup--;
    }

    void SkPopupClose(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackSkPopupClose));
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        SkillOpenPopup.SetActive(false);
        nNewPopup--;
    }

    void BackSkPopupClose()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackSkPopupClose));
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        SkillOpenPopup.SetActive(false);
        nNewPopup--;
    }

    void WeaponPopupClose(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackWeaponPopupClose));
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        WeaponOpenPopup.SetActive(false);
        nNewPopup--;
    }

    void BackWeaponPopupClose()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackWeaponPopupClose));
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        WeaponOpenPopup.SetActive(false);
        nNewPopup--;
    }

    /// <summary>
    /// Pairs with AddVolumeController in OnEnable, so VolumeManager stops adjusting the source
    /// while the screen is off.
    /// </summary>
    void OnDisable()
    {
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
    }

    /// <summary>
    /// Button exit to the world map; BackOnMain below is the back-key form with the same steps. The
    /// banner is hidden and the music stopped before Go_Scene loads WORLD.
    /// </summary>
    private void OnMain(GameObject go) {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackOnMain));
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<StageBGMManager>.inst.OffBGM(null);
        MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
    }
    void BackOnMain()
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackOnMain));
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<StageBGMManager>.inst.OffBGM(null);
        MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
    }
    /// <summary>
    /// Leaves for WORLD if the stored stage equals the form of 100 produced by
    /// TextMeshExtension.Encryption. Otherwise it starts the next stage, if a heart can be spent.
    /// </summary>
    void OnGameMain(GameObject go) {
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        // Compares the stored string with the Encryption of "100" instead of parsing it, so both
        // sides must come from the same Encryption for the match.
        if (MonoSingleton<GameDataManager>.inst.GetCurrentStage() == TextMeshExtension.Encryption(100.ToString()))
        {
            // YOU WIN

            MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackOnMain));
            MonoSingleton<StageBGMManager>.inst.OffBGM(null);
            MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
        }
        else
        {
            // Ignores the tap while the loading screen is up, so a second tap cannot spend another
            // heart or load the scene twice.
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
                return;

            // With hearts left, one is spent before "_game" loads. With none, LifePopup opens and
            // BackOnMain stays registered, so the back key still leads to WORLD.
            if (HeartData.HeartNum() > 0)
            {
                HeartData.HeartMinus();
                MonoSingleton<StageBGMManager>.inst.OffBGM(null);
                MonoSingleton<GameDataManager>.inst.Go_Scene("_game", true);
                MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackOnMain));
            }
            else
            {
                MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Chooses the opening shop tab: 0 for the unit popup's shop button, 1 for the weapon popup's
    /// and 2 for the skill popup's. btn_Shop matches none and leaves SHOP_TYPE as it was.
    /// </summary>
    void OnShopMain(GameObject go) {

        if (go == btn_ChPopupShop.gameObject)
        {
            MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 0;
        }
        else if (go == btn_WpPopupShop.gameObject)
        {
            MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 1;
        }
        else if (go == btn_SkPopupShop.gameObject)
        {
            MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 2;
        }

        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(new System.Action(BackOnMain));
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<StageBGMManager>.inst.OffBGM(null);
        MonoSingleton<GameDataManager>.inst.Go_Scene("SHOP", false);
    }
}
