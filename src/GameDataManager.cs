/*
 * Keeps one game-wide object alive across scenes. It loads the stat tables at startup, tracks the
 * current stage, runs scene changes behind a loading screen, handles the hardware back key and
 * pushes player progress to the server. Start sets device and sound state once. LoadingStart,
 * launched by GameDataOn, sets up the string keys, loads each stat table in turn and then moves to
 * the world scene. Go_Scene picks the target scene, LoadingScene opens the loading prefab and
 * starts the async load, and WaitScene mirrors its progress onto the loading bar. Each Save method
 * reads one slice of player data, nests it under a "userdata" table in a packet and hands that
 * packet to NetworkManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Other code reaches this object through MonoSingleton&lt;GameDataManager&gt;.inst, and the class
/// uses that same accessor for several of its own members.
/// </summary>
public class GameDataManager : MonoSingleton<GameDataManager>
{
    public static Action LoadingComplete;
    /// <summary>
    /// -1 means no override, so GetCurrentStage reads the saved stage from PlayerPrefs. Any other
    /// value is reported as the current stage instead.
    /// </summary>
    public int selectStage = -1;

    //Etc Data
    public string clearPrize;

    public GameObject pf_Loading;
    public GameObject go_CashLoading;

    public Vector3 test = new Vector3(0, 0, 0);

    public bool isDataRefresh;

    /// <summary>
    /// Backing fields for the StageClear and ThemeChange properties, which only read and write
    /// them.
    /// </summary>
    bool bStageClear;
    bool bThemeChange;

    public float nSetPoint = 0.0f;

    public float MaxPoint = 125;
    public int life = 5;
    public bool isIntro;
    public int Ads_Order = 0;

    public string strAndroidLink;
    public string strAppleLink;

    public bool bGdpr;

    public string debugString;
    public bool BannerLoad;
    public bool bReview = false;
    public int[] nReviewStage;
    public bool nointerstitial = false;
    
    [HideInInspector]
    public bool isFirstLoad = false;

    public int Version = 100;
    public int nUpdate = -1;

    public bool bNoticeComplete = true;
    public string AccountID = string.Empty;

    /// <summary>
    /// Pair of speed multipliers; Start sets both to 1.
    /// </summary>
    public struct FrameData
    {
        public float moveSpeed;
        public float frameSpeed;
        public FrameData(float _moveSpeed, float _frameSpeed)
        {
            moveSpeed = _moveSpeed;
            frameSpeed = _frameSpeed;
        }
    }

    public FrameData Fps;

    public GameObject BagPopup;
    public GameObject LifePopup;
    public GameObject ADPopup;
    public GameObject ALL_INIT_Popup;
    public GameObject ALL_SHOP_Popup;
    public GameObject EXIT_Popup;
    public UIEventListener btn_Exit_cancel;
    public UIEventListener btn_Exit_Ok;

    public int Tutorial_State;
    public int Tutorial_State_Backup;
    public int Tutorial_Summon_Type;

    public GameObject GoldPackagePopup;
    public GameObject ADRemovePackagePopup;
    public GameObject BagPackagePopup;
    public GameObject BikingPackagePopup;
    public GameObject DirectPackagePopup;
    public GameObject DirectPackagePopupA;
    public GameObject DirectPackagePopupB;
    public GameObject DirectPackagePopupC;
    public GameObject NetworkError;

    public int SHOP_TYPE = 0;

    public bool isUpgradeTween;
    public int moviestate = 0;

    /// <summary>
    /// Lookup keys for seven units, nine skills, five guns and five swords. The encode methods and
    /// InitMoneyCheck walk them by index, so each key's position fixes its slot in the
    /// comma-separated strings sent to the server.
    /// </summary>
    private string[] sUnitType = new string[7] { "8(?Uuj", ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1", "</.Xo" };
    private string[] sSkillType = new string[9] { ";/6Qsk6", "*75U", "</+Vr{'", "*:#_~`6.", "!31Gpo) \n", "+;,Fnl-1", "!0+W`y+>", "!>-Lhl1", "+62" };
    /// <summary>
    /// Gun and sword keys are passed through Encryption() before being used as PlayerPrefs keys or
    /// WeaponData lookups.
    /// </summary>
    private string[] sGunType = new string[5] { "gun01", "gun02", "gun03", "gun04", "gun05" };
    private string[] sSwordType = new string[5] { "sw01", "sw02", "sw03", "sw04", "sw05" };

    public int nContinue_Fail = 3;
    /// <summary>
    /// Target scene, set by Go_Scene and read by LoadingScene and WaitScene. "_game" takes the
    /// ad-popup and gameStart path.
    /// </summary>
    private string SceneName = string.Empty;

    /// <summary>
    /// Stack of back-key handlers. BackButtonEventAdd pushes without duplicates and BackButtonCheck
    /// runs only the newest entry. The handler must remove itself, or the same handler runs again
    /// on the next press.
    /// </summary>
    public List<Action> BackButtonAction = new List<Action>();

    /// <summary>
    /// Sized to match the key arrays above. InitMoneyCheck writes one purchased-level count per
    /// key, so a longer key array would index past the end.
    /// </summary>
    private int[] nSkillLevel = new int[9];
    private int[] nUnitLevel = new int[7];
    private int[] nGunLevel = new int[5];
    private int[] nSwordLevel = new int[5];

    /// <summary>
    /// Reset to zero at the start of every InitMoneyCheck, so totals never carry over between
    /// calls.
    /// </summary>
    private int nTotalMoney;

    /// <summary>
    /// Runs once on the first frame. BGMCheck and SoundEffectCheck copy the saved mute toggles into
    /// VolumeManager before anything plays. The exit buttons are wired here, so btn_Exit_cancel and
    /// btn_Exit_Ok must be assigned in the scene.
    /// </summary>
    public void Start()
    {
        // Keeps this object across LoadLevel calls. The scene coroutines below run on it and must
        // survive the switch they start.
        DontDestroyOnLoad(gameObject);

        BGMCheck();
        SoundEffectCheck();

        Fps = new FrameData(1.0f, 1.0f);

        Application.targetFrameRate = 60;

        HeartData.HeartDataLoad();
        Cross_ItemManager.InitItem();

        Application.runInBackground = true;

        // Stops the device screen from dimming or locking during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        btn_Exit_cancel.onClick = EXIT_Popup_Close;
        btn_Exit_Ok.onClick = Exit_Game;

        Input.multiTouchEnabled = true;

        // The wipe happens after HeartData.HeartDataLoad and Cross_ItemManager.InitItem have
        // already run, not before them.
        if (isDataRefresh)
        {
            PlayerPrefs.DeleteAll();
        }

        // Forces a collection and drops unreferenced assets once the startup work is done.
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so both volumes are set to 1 here before Start applies
    /// the saved toggles.
    /// </summary>
    void OnEnable()
    {
        VolumeManager.SetVolume(1, SOUNDTYPE.MUSIC);
        VolumeManager.SetVolume(1, SOUNDTYPE.SOUND);

        // Subscribed here and unsubscribed in OnDisable, so the handler is never left registered
        // after this object is disabled.
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
    }

    /// <summary>
    /// Converts the reward amount to text, because MoneyData.SetValue takes a string.
    /// </summary>
    private void RewardReceived(int _point)
    {
        MoneyData.SetValue(_point.ToString());
    }

    void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    }

    void alertButtonClickedEvent(string button)
    {
    }

    /// <summary>
    /// Startup loading pipeline, started by name from GameDataOn. GetKey runs to completion first,
    /// so the keys are set before any table loads and before GetCurrentStage decodes the stage. The
    /// tables then load strictly one after another: characters, skills, enemies, respawns, weapons,
    /// rewards.
    /// </summary>
    IEnumerator LoadingStart()
    {
        yield return StartCoroutine("GetKey");

        bool isLoading = true;

        // Each pass waits one frame and then calls LoadData with a callback that clears isLoading.
        // The loop exits on the first check after the callback has run. The flag is set back to
        // true before each following table so its loop is entered.
        while(isLoading)
        {
            yield return null;
            CharacterStats.LoadData(() => isLoading = false);
        }
        isLoading = true;

        while (isLoading)
        {
            yield return null;
            SkillDataStats.LoadData(() => isLoading = false);
        }
        isLoading = true;

        while (isLoading)
        {
            yield return null;
            EnemyStats.LoadData(() => isLoading = false);
        }
        isLoading = true;

        while (isLoading)
        {
            yield return null;
            RespawnData.LoadData(() => isLoading = false);
        }
        isLoading = true;

        while (isLoading)
        {
            yield return null;
            WeaponData.LoadData(() => isLoading = false);
        }
        isLoading = true;

        while (isLoading)
        {
            yield return null;
            RewardStats.LoadData(() => isLoading = false);
        }

        // Holds here while isIntro is true, so the switch to the world scene waits until the intro
        // flag is cleared.
        while(isIntro)
        {
            yield return null;
        }

        // Only the title scene has a loading bar to stop; other scenes skip the call.
        if (Application.loadedLevelName == "Title")
        {
            MonoSingleton<Cross_TitleManager>.inst.StopLoadingBar();
        }
        // Any saved stage other than 0 sets firstbattle to 1. A save still at stage 0 leaves the
        // key unchanged.
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) != 0)
        {
            PlayerPrefs.SetInt("firstbattle", 1);
        }
        Application.LoadLevel("WORLD");   
    }

    /// <summary>
    /// Reads Data/stringKey, Base64-decodes it as ASCII and splits it on commas to give
    /// StringEncoder its key list. It then sets the Lion.EncyptUtil password from the Descryption
    /// of Data/key, after SetKey has run. Both assets are unloaded once read. The coroutine
    /// finishes in a single step; callers yield on it so they can chain the next step after it.
    /// </summary>
    IEnumerator GetKey()
    {
        TextAsset data = (TextAsset)Resources.Load("Data/stringKey");

        string[] encodingKey = Base64Decode(data.text).Split(',');
        StringEncoder.SetKey(encodingKey);

        TextAsset key = (TextAsset)Resources.Load("Data/key");

        Lion.EncyptUtil.PasswordKey = key.text.Descryption();

        Resources.UnloadAsset(data);
        Resources.UnloadAsset(key);

        yield break;
    }

    /// <summary>
    /// Returns the stage in encrypted form, and callers decode it with Descryption and int.Parse. A
    /// set selectStage is encrypted on the fly. Otherwise the value saved under the encrypted
    /// "stage" key is used, defaulting to encrypted "0". For example, selectStage 12 yields
    /// "12".Encryption(), which decodes back to 12.
    /// </summary>
    public string GetCurrentStage()
    {
        if(selectStage != -1)
            return selectStage.ToString().Encryption();

        return PlayerPrefs.GetString("stage".Encryption(), "0".Encryption());
    }

    /// <summary>
    /// Advances the saved stage by one and reports it to the server, stopping at 100. At stage 99
    /// it saves 100; at 100 nothing is written. The base value comes from GetCurrentStage, so a set
    /// selectStage is what gets incremented.
    /// </summary>
    public void ClearCurrentStage()
    {
        if (GetCurrentStage().Descryption() != "100")
        {
            PlayerPrefs.SetString("stage".Encryption(), ((int.Parse(GetCurrentStage().Descryption()) + 1).ToString()).Encryption());
            Save_Stage_Info();
        }
    }

    /// <summary>
    /// Disables tk2d UI input while the cash-loading overlay is shown, and OffCashLoading restores
    /// both. The null checks let these run in scenes without a tk2dUIManager.
    /// </summary>
    public void OnCashLoading()
    {
        if(tk2dUIManager.Instance != null)
            tk2dUIManager.Instance.enabled = false;
        go_CashLoading.SetActive(true);
    }

    public void OffCashLoading()
    {
        go_CashLoading.SetActive(false);
        if (tk2dUIManager.Instance != null)
            tk2dUIManager.Instance.enabled = true;
    }

    void Update()
    {
        // On Android the hardware back key arrives as KeyCode.Escape, so this is how the back
        // button reaches BackButtonCheck.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonCheck();
        }
    }

    /// <summary>
    /// Invalid Base64 throws FormatException. ASCII decoding turns any byte above 127 into '?', so
    /// the payload must be plain ASCII text. Base64Encode is the inverse.
    /// </summary>
    public static string Base64Decode(string src)
    {
        ASCIIEncoding enc = new ASCIIEncoding();
        byte[] bytes_64_encoded_array = Convert.FromBase64String(src);
        return enc.GetString(bytes_64_encoded_array);
    }

    public static string Base64Encode(string src)
    {
        ASCIIEncoding enc = new ASCIIEncoding();
        byte[] byte_array = enc.GetBytes(src);
        return Convert.ToBase64String(byte_array);
    }

    public void GameDataOn()
    {
        // Started by name, so StopCoroutine("LoadingStart") could cancel it.
        StartCoroutine("LoadingStart");
    }   

    /// <summary>
    /// Runs GetKey and then only the character table load, waiting on that load's callback the same
    /// way LoadingStart does.
    /// </summary>
    IEnumerator GameDataLoadingStart()
    {
        yield return StartCoroutine("GetKey");

        bool isLoading = true;

        while (isLoading)
        {
            yield return null;
            CharacterStats.LoadData(() => isLoading = false);
        }
    }

    public bool StageClear
    {
        get { return bStageClear; }
        set { bStageClear = value; }
    }

    public bool ThemeChange
    {
        get { return bThemeChange; }
        set { bThemeChange = value; }
    }

    /// <summary>
    /// Joins decoded unit levels in sUnitType order, with a comma after every entry except the
    /// last. Seven levels 3,0,1,0,0,0,2 give "3,0,1,0,0,0,2". Guns_Encode, Swords_Encode and
    /// Skills_Encode build the same shape.
    /// </summary>
    public string Units_Encode()
    {
        string strUnitEncodeValue = string.Empty;

        for (int i = 0; i < sUnitType.Length; i++)
        {
            if (i == sUnitType.Length - 1)
            {
                strUnitEncodeValue += CharacterStats.GetLevel(sUnitType[i]).Descryption();
            }
            else
            {
                strUnitEncodeValue += CharacterStats.GetLevel(sUnitType[i]).Descryption() + ",";
            }
        }
        return strUnitEncodeValue;
    }

    /// <summary>
    /// Sends only the "units" field, nested as packet["userdata"]["units"] in a packet created for
    /// the userdata command. StartProcess gets no callbacks, so the outcome is not observed here.
    /// The other Save methods follow the same steps with different fields.
    /// </summary>
    public void Save_Units_Info()
    {
        string strUnitEncodeValue = Units_Encode();

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("units", strUnitEncodeValue);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// Gun levels live directly in PlayerPrefs under encrypted keys. A gun never saved reads as
    /// encrypted "-1", which decodes to -1, so it shows as -1 in its slot.
    /// </summary>
    public string Guns_Encode()
    {
        string strGunEncodeValue = string.Empty;

        for (int i = 0; i < sGunType.Length; i++)
        {
            if (i == sGunType.Length - 1)
            {
                strGunEncodeValue += PlayerPrefs.GetString(sGunType[i].Encryption(), "-1".Encryption()).Descryption();
            }
            else
            {
                strGunEncodeValue += PlayerPrefs.GetString(sGunType[i].Encryption(), "-1".Encryption()).Descryption() + ",";
            }
        }
        return strGunEncodeValue;
    }

    /// <summary>
    /// Same as Guns_Encode, reading the sword keys.
    /// </summary>
    public string Swords_Encode()
    {
        string strSwordEncodeValue = string.Empty;

        for (int i = 0; i < sSwordType.Length; i++)
        {
            if (i == sSwordType.Length - 1)
            {
                strSwordEncodeValue += PlayerPrefs.GetString(sSwordType[i].Encryption(), "-1".Encryption()).Descryption();
            }
            else
            {
                strSwordEncodeValue += PlayerPrefs.GetString(sSwordType[i].Encryption(), "-1".Encryption()).Descryption() + ",";
            }
        }
        return strSwordEncodeValue;
    }

    /// <summary>
    /// Sends gun and sword levels together in one packet, under "guns" and "swords".
    /// </summary>
    public void Save_Weapon_Info()
    {
        string strGunEncodeValue = Guns_Encode();
        string strSwordEncodeValue = Swords_Encode();

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("guns", strGunEncodeValue);
        userData.Add("swords", strSwordEncodeValue);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// Skill levels come from SkillDataStats rather than PlayerPrefs, decoded one per sSkillType
    /// key.
    /// </summary>
    public string Skills_Encode()
    {
        string strSkillEncodeValue = string.Empty;

        for (int i = 0; i < sSkillType.Length; i++)
        {
            if (i == sSkillType.Length - 1)
            {
                strSkillEncodeValue += SkillDataStats.GetSkillLevel(sSkillType[i]).Descryption();
            }
            else
            {
                strSkillEncodeValue += SkillDataStats.GetSkillLevel(sSkillType[i]).Descryption() + ",";
            }
        }

        return strSkillEncodeValue;
    }

    public void Save_Skill_Info()
    {
        string strSkillEncodeValue = Skills_Encode();

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("skills", strSkillEncodeValue);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// MoneyData returns text, which is parsed here. A non-numeric value throws FormatException
    /// before any packet is built.
    /// </summary>
    public void Save_Gold_Info()
    {
        int gold = int.Parse(MoneyData.GetValue());

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("gold", gold);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    public void Save_Heart_Info()
    {
        int ruby = HeartData.HeartNum();
        
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("ruby", ruby);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// Decodes the stage through GetCurrentStage, so a set selectStage is what gets sent as
    /// "level".
    /// </summary>
    public void Save_Stage_Info()
    {
        int level = int.Parse(GetCurrentStage().Descryption());

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("level", level);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    public void Save_Life_Info()
    {
        int star = int.Parse(LifeData.GetValue());

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("star", star);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// DayCount is sent as text under "bonuscount", and DailyTime is sent as stored. A missing
    /// DailyTime falls back to the fixed default string.
    /// </summary>
    public void Save_Daily_Info()
    {
        int daycount = PlayerPrefs.GetInt("DayCount", 0);
        string dailytime = PlayerPrefs.GetString("DailyTime", "2018-01-01");

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("bonuscount", daycount.ToString());
        userData.Add("DailyTime", dailytime);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// Sends the 0/1 flag as text. GetAdRemovePackage sets it to 1 and saves before calling this.
    /// </summary>
    public void Save_NoAd_Info()
    {
        int noad = PlayerPrefs.GetInt("noad", 0);

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("noad", noad.ToString());

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// Reads ItemType0 through ItemType8 as plain, unencrypted ints, with missing entries as 0. The
    /// loop bound 9 and the last-index check 8 must change together. Counts of 2 for item 0 and
    /// none for the rest give "2,0,0,0,0,0,0,0,0".
    /// </summary>
    public string Skill_Item_Encode()
    {
        string strItemEncodeValue = string.Empty;

        for (int i = 0; i < 9; i++)
        {
            if (i == 8)
            {
                strItemEncodeValue += PlayerPrefs.GetInt("ItemType" + i, 0).ToString();
            }
            else
            {
                strItemEncodeValue += PlayerPrefs.GetInt("ItemType" + i, 0).ToString() + ",";
            }
        }

        return strItemEncodeValue;
    }

    public void Save_Skill_Item_Info()
    {
        string strItemEncodeValue = Skill_Item_Encode();

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("skill_Item", strItemEncodeValue);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// Sends the left and right equipped-skill strings exactly as CharacterItem returns them.
    /// </summary>
    public void Save_Skill_Use_Info()
    {
        string strSkill_Use_EncodeValue_Left = CharacterItem.GetSkillLeft();
        string strSkill_Use_EncodeValue_Right = CharacterItem.GetSkillRight();

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("equipleft", strSkill_Use_EncodeValue_Left);
        userData.Add("equipright", strSkill_Use_EncodeValue_Right);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// Sends the equipped gun and sword strings from CharacterItem under "use_gun" and "use_sword".
    /// </summary>
    public void Save_Weapon_Use_Info()
    {
        string strItemEncodeValue = CharacterItem.GetGunData();
        string strSkillEncodeValue = CharacterItem.GetSwordData();

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable userData = new Hashtable();

        userData.Add("use_gun", strItemEncodeValue);
        userData.Add("use_sword", strSkillEncodeValue);

        packet.Add("userdata", userData);

        NetworkManager.NetworkProcess n = new NetworkManager.NetworkProcess("zio", packet, null, null);
        NetworkManager.inst.StartProcess(n);
    }

    /// <summary>
    /// Shared between LoadingScene, which assigns it, and WaitScene, which polls it.
    /// </summary>
    AsyncOperation async;

    /// <summary>
    /// Mirrors load progress onto the bar and both percent labels every frame until the load
    /// finishes. Progress of 0.9 or more is shown as complete: at 0.93 the labels first get "93%"
    /// and are then overwritten with "100%" and a full bar.
    /// </summary>
    IEnumerator WaitScene()
    {
        while (async.isDone == false)
        {
            MonoSingleton<LoadingManager>.inst.pb_loading.value = async.progress;

            MonoSingleton<LoadingManager>.inst.Label_loadingPercent.text = Mathf.RoundToInt(async.progress * 100) + "%";
            MonoSingleton<LoadingManager>.inst.Label_loadingPercentB.text = Mathf.RoundToInt(async.progress * 100) + "%";
            if (async.progress >= 0.9f)
            {
                MonoSingleton<LoadingManager>.inst.pb_loading.value = 1;
                MonoSingleton<LoadingManager>.inst.Label_loadingPercent.text = "100%";
                MonoSingleton<LoadingManager>.inst.Label_loadingPercentB.text = "100%";
            }
            yield return null;
        }

        // After the load, "_game" hands control to SceneLoadManager.gameStart. Other scenes wait
        // two more seconds, restart the music and close the loading screen if it is still up.
        yield return new WaitForSeconds(1.0f);

        if (SceneName == "_game")
        {
            MonoSingleton<SceneLoadManager>.inst.gameStart();
        }
        else
        {
            yield return new WaitForSeconds(2.0f);

            MonoSingleton<BgmManager>.inst.OnBGM();

            if(pf_Loading.activeSelf == true)
                MonoSingleton<LoadingManager>.inst.LoadingOff();
        }
    }

    /// <summary>
    /// Cancels a pending LoadingScene by name. On the world map it also clears isSceneChange. A
    /// WaitScene that LoadingScene already started is a separate coroutine and is not stopped here.
    /// </summary>
    public void StopGameScene()
    {
        if(Application.loadedLevelName == "WORLD")
            MonoSingleton<Cross_WorldMapManager>.inst.isSceneChange = false;

        StopCoroutine("LoadingScene");
    }

    /// <summary>
    /// For "_game" with any network reachable, the ad popup is shown first, and the coroutine waits
    /// until it is hidden. Without a network the popup is skipped. Both branches then pass
    /// _isBattleLoading to the loading prefab, activate it and call Init.
    /// </summary>
    IEnumerator LoadingScene()
    {
        if (SceneName == "_game")
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                ADPopup.gameObject.SetActive(true);

                while (MonoSingleton<GameDataManager>.inst.ADPopup.activeSelf == true)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            MonoSingleton<GameDataManager>.inst.pf_Loading.GetComponent<LoadingManager>().isBattleLoading = _isBattleLoading;
            MonoSingleton<GameDataManager>.inst.pf_Loading.SetActive(true);
            MonoSingleton<GameDataManager>.inst.pf_Loading.GetComponent<LoadingManager>().Init();
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.pf_Loading.GetComponent<LoadingManager>().isBattleLoading = _isBattleLoading;
            MonoSingleton<GameDataManager>.inst.pf_Loading.SetActive(true);
            MonoSingleton<GameDataManager>.inst.pf_Loading.GetComponent<LoadingManager>().Init();
        }

        // Waits until LoadingManager reports isLoading, so the async load starts only after the
        // loading screen is ready.
        while (MonoSingleton<LoadingManager>.inst.isLoading == false)
        {
            yield return new WaitForEndOfFrame();
        }

        // Assigned before WaitScene starts, because WaitScene reads async on its first pass.
        async = Application.LoadLevelAsync(SceneName);

        StartCoroutine("WaitScene");

        yield return async;

    }
    /// <summary>
    /// Set by Go_Scene and handed to LoadingManager by LoadingScene.
    /// </summary>
    bool _isBattleLoading;

    /// <summary>
    /// Indexed by SfxAudioClipName, so the clips must follow the enum order from CLICK at 0 to COOL
    /// at 11, which means twelve clips.
    /// </summary>
    public AudioClip[] SfxAudioClip;
    public enum SfxAudioClipName
    {
        CLICK = 0,
        COIN_UP,
        FREEZ,
        LOCK_CLICK,
        PIG_IN,
        POINT_UP,
        SHOP_CLICK,
        AD_POINT_UP,
        AD_REWARD,
        COUNTDOWN,
        FIGHT,
        COOL,
    }

    /// <summary>
    /// A request for "_game" while the stage is 100 is redirected to "ENDING" with battle loading
    /// off. Any other request is used as given. For example, Go_Scene("_game", true) at stage 100
    /// loads ENDING with isBattleLoading false.
    /// </summary>
    public void Go_Scene(string sSceneName, bool isBattleLoading)
    {
        Debug.Log("int.Parse(GetCurrentStage().Descryption() " + int.Parse(GetCurrentStage().Descryption()));

        if (sSceneName == "_game" && int.Parse(GetCurrentStage().Descryption()) == 100)
        {
            SceneName = "ENDING";
            _isBattleLoading = false;
        }
        else
        {
            SceneName = sSceneName;
            _isBattleLoading = isBattleLoading;
        }

        StartCoroutine("LoadingScene");
    }

    /// <summary>
    /// Turns ads on first when admob4 is 1. The close handler is pushed onto the back stack, so the
    /// next back press closes this popup instead of opening it again.
    /// </summary>
    public void EXIT_Popup_Show()
    {
        if (PlayerPrefs.GetInt("admob4", 0) == 1)
        {
            MonoSingleton<AdmobManager>.inst.AdmobOn();
        }

        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(Back_EXIT_Popup_Close);

        EXIT_Popup.SetActive(true);
        // GetScale returns (1,1), so the BLACK child keeps unit scale. If that child is missing,
        // Find returns null and this line throws.
        EXIT_Popup.transform.Find("BLACK").transform.localScale = GetScale();
    }

    /// <summary>
    /// Click version, taking a GameObject so it fits UIEventListener.onClick. Back_EXIT_Popup_Close
    /// does the same steps as a plain Action for the back stack.
    /// </summary>
    public void EXIT_Popup_Close(GameObject go)
    {
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(Back_EXIT_Popup_Close);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(SfxAudioClipName.CLICK);
        EXIT_Popup.SetActive(false);
    }

    public void Back_EXIT_Popup_Close()
    {
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(Back_EXIT_Popup_Close);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(SfxAudioClipName.CLICK);
        EXIT_Popup.SetActive(false);
    }

    /// <summary>
    /// Plays the click sound and then quits the application.
    /// </summary>
    public void Exit_Game(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(SfxAudioClipName.CLICK);
        Application.Quit();
    }

    /// <summary>
    /// Returns true when effects are muted: EffectSound 1 means off, and 0 or a missing key means
    /// on. It also writes the matching volume into VolumeManager, so calling it re-syncs the
    /// volume.
    /// </summary>
    public bool SoundEffectCheck()
    {
        int nOnOff = PlayerPrefs.GetInt("EffectSound", 0);
        if (nOnOff == 0)
        {
            VolumeManager.volume_SOUND = 1f;
            return false;
        }
        else
        {
            VolumeManager.volume_SOUND = 0f;
            return true;
        }
    }

    /// <summary>
    /// Flips the saved toggle. When effects are on, it writes 1, shows the muted sprite and sets
    /// volume 0; otherwise it does the reverse. PlayerPrefs.Save flushes the change at once.
    /// </summary>
    public void ChangeSFX(UISprite _sprite)
    {
        if (!SoundEffectCheck())
        {
            PlayerPrefs.SetInt("EffectSound", 1);
            _sprite.spriteName = "menu_box_sound_n";
            VolumeManager.volume_SOUND = 0;
        }
        else
        {
            PlayerPrefs.SetInt("EffectSound", 0);
            _sprite.spriteName = "menu_box_sound";
            VolumeManager.volume_SOUND = 1;
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same flip as ChangeSFX for the BGMSound key, which also stops or restarts the music through
    /// BgmManager.
    /// </summary>
    public void ChangeBGM(UISprite _sprite)
    {
        if (!BGMCheck())
        {
            PlayerPrefs.SetInt("BGMSound", 1);
            _sprite.spriteName = "menu_box_music_n";
            VolumeManager.volume_MUSIC = 0;
            MonoSingleton<BgmManager>.inst.OffBGM(false);
        }
        else
        {
            PlayerPrefs.SetInt("BGMSound", 0);
            _sprite.spriteName = "menu_box_music";
            VolumeManager.volume_MUSIC = 1;
            MonoSingleton<BgmManager>.inst.OnBGM();
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Mirrors SoundEffectCheck for music: true means muted, and VolumeManager.volume_MUSIC is
    /// updated as a side effect.
    /// </summary>
    public bool BGMCheck()
    {
        int nOnOff = PlayerPrefs.GetInt("BGMSound", 0);
        if (nOnOff == 0)
        {
            VolumeManager.volume_MUSIC = 1;
            return false;
        }
        else
        {
            VolumeManager.volume_MUSIC = 0f;
            return true;
        }
    }

    /// <summary>
    /// Plays on this object's AudioSource at the current effect volume, so muted effects play at
    /// volume 0. The GameObject needs an AudioSource component.
    /// </summary>
    public void SfxSoundPlay(SfxAudioClipName sfxAudio)
    {
        GetComponent<AudioSource>().PlayOneShot(SfxAudioClip[(int)sfxAudio], VolumeManager.volume_SOUND);
    }

    /// <summary>
    /// The Contains check means adding the same handler twice keeps a single entry; delegates
    /// compare equal when they share method and target.
    /// </summary>
    public void BackButtonEventAdd(Action action)
    {
        if(!BackButtonAction.Contains(action))
            BackButtonAction.Add(action);
    }

    /// <summary>
    /// List.Remove takes out only the first equal entry and does nothing when the handler is
    /// absent.
    /// </summary>
    public void BackButtonEventRemove(Action action)
    {
        BackButtonAction.Remove(action);

        if (BackButtonAction.Count == 0)
        {
            BackButtonAction.Clear();
        }
    }

    /// <summary>
    /// Does nothing while the loading prefab is active. When handlers are pending, only the newest
    /// one runs, and it is not removed here. With none pending: in "_game" the UI manager opens its
    /// back popup; in WORLD an open tutorial is closed, or else the exit popup opens; in SHOP the
    /// player returns to the world. Other scenes do nothing.
    /// </summary>
    public void BackButtonCheck()
    {
        if (pf_Loading.activeSelf == true)
            return;

        Debug.Log(" BackButtonAction.Count : " + BackButtonAction.Count);

        if (BackButtonAction.Count > 0)
        {
            Debug.Log(BackButtonAction[BackButtonAction.Count - 1].ToString());
            BackButtonAction[BackButtonAction.Count - 1]();
        }
        else
        {
            BackButtonAction.Clear();

            if (Application.loadedLevelName == "_game")
            {
                MonoSingleton<_GameUIManager>.inst.onBackPopup();
            }

            else if (Application.loadedLevelName == "WORLD")
            {
                if (MonoSingleton<Cross_WorldMapManager>.inst.Tutorial.activeSelf == true)
                {
                    MonoSingleton<Cross_WorldMapManager>.inst.Tutorial.SetActive(false);
                    return;
                }

                EXIT_Popup_Show();
            }
            else if (Application.loadedLevelName == "SHOP")
            {
                MonoSingleton<TopUIManager>.inst.OnBackWORLD();
            }
        }
    }

    public void ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType shopType)
    {
        ALL_SHOP_Popup.SetActive(true);
        ALL_SHOP_Popup.GetComponent<Cross_AllShopManager>().ShowPopup(shopType);
    }

    /// <summary>
    /// Shows the offer only if PackageA is still 0 and the current UTC time is later than the time
    /// stored in daily0. A missing daily0 uses the fixed default, and an unparsable stored string
    /// makes Convert.ToDateTime throw.
    /// </summary>
    public void GoldPackageOn()
    {
        if (PlayerPrefs.GetInt("PackageA", 0) == 0)
        {
            DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("daily0", "2018-01-01"));
            DateTime NowTime = DateTime.UtcNow;

            if (NowTime > EndTime)
            {
                GoldPackagePopup.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Same check as GoldPackageOn, keyed by PackageB and daily1.
    /// </summary>
    public void ADRemovePackageOn()
    {
        if (PlayerPrefs.GetInt("PackageB", 0) == 0)
        {
            DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("daily1", "2018-01-01"));
            DateTime NowTime = DateTime.UtcNow;

            if (NowTime > EndTime)
            {
                ADRemovePackagePopup.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Has no purchase flag, only the dailySkillPopup time check. It also turns on the newPanel/Box
    /// child.
    /// </summary>
    public void AllInitPopupOn()
    {
        DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("dailySkillPopup", "2018-01-01"));
        DateTime NowTime = DateTime.UtcNow;

        if (NowTime > EndTime)
        {
            ALL_INIT_Popup.SetActive(true);
            ALL_INIT_Popup.transform.Find("newPanel/Box").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same check as GoldPackageOn, keyed by PackageC and daily2.
    /// </summary>
    public void BagPackageOn()
    {
        if (PlayerPrefs.GetInt("PackageC", 0) == 0)
        {
            DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("daily2", "2018-01-01"));
            DateTime NowTime = DateTime.UtcNow;

            if (NowTime > EndTime)
            {
                BagPackagePopup.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Same check as GoldPackageOn, keyed by PackageD and daily3.
    /// </summary>
    public void BikingPackageOn()
    {
        if (PlayerPrefs.GetInt("PackageD", 0) == 0)
        {
            DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("daily3", "2018-01-01"));
            DateTime NowTime = DateTime.UtcNow;

            if (NowTime > EndTime)
            {
                BikingPackagePopup.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// The direct offers have no purchase flag; only the daily4 time decides. The A, B and C
    /// variants use daily5, daily6 and daily7.
    /// </summary>
    public void DirectPackageOn()
    {
        DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("daily4", "2018-01-01"));
        DateTime NowTime = DateTime.UtcNow;

        if (NowTime > EndTime)
        {
            DirectPackagePopup.SetActive(true);
        }
        else
        {
            return;
        }
    }

    public void DirectPackageAOn()
    {
        DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("daily5", "2018-01-01"));
        DateTime NowTime = DateTime.UtcNow;

        if (NowTime > EndTime)
        {
            DirectPackagePopupA.SetActive(true);
        }
        else
        {
            return;
        }
    }

    public void DirectPackageBOn()
    {
        DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("daily6", "2018-01-01"));
        DateTime NowTime = DateTime.UtcNow;

        if (NowTime > EndTime)
        {
            DirectPackagePopupB.SetActive(true);
        }
        else
        {
            return;
        }
    }

    public void DirectPackageCOn()
    {
        DateTime EndTime = Convert.ToDateTime(PlayerPrefs.GetString("daily7", "2018-01-01"));
        DateTime NowTime = DateTime.UtcNow;

        if (NowTime > EndTime)
        {
            DirectPackagePopupC.SetActive(true);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Passes "70000" to MoneyData.SetValue and adds 5 hearts. It sets PackageA to 1, so
    /// GoldPackageOn stops showing the offer, and records pack 1 in nBuyGoldPack.
    /// </summary>
    public void GetGoldPackage()
    {
        MoneyData.SetValue("70000");
        HeartData.GetHeartUP(5);

        PlayerPrefs.SetInt("PackageA", 1);
        PlayerPrefs.SetInt("nBuyGoldPack", 1);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Like GetGoldPackage, and it also sets noad to 1. The flag is flushed before Save_NoAd_Info
    /// reads it and sends it to the server.
    /// </summary>
    public void GetAdRemovePackage()
    {
        MoneyData.SetValue("100000");
        HeartData.GetHeartUP(20);

        PlayerPrefs.SetInt("PackageB", 1);
        PlayerPrefs.SetInt("nBuyGoldPack", 2);

        PlayerPrefs.SetInt("noad", 1);

        PlayerPrefs.Save();

        Save_NoAd_Info();
    }

    /// <summary>
    /// Raises the bag's max life by 10. PackageC and nBuyGoldPack 3 mark this pack as bought.
    /// </summary>
    public void GetBagPackage()
    {
        MoneyData.SetValue("300000");
        HeartData.BuyBagMaxLife(10);

        PlayerPrefs.SetInt("PackageC", 1);
        PlayerPrefs.SetInt("nBuyGoldPack", 3);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Raises the bag's max life by 40. PackageD and nBuyGoldPack 4 mark this pack as bought.
    /// </summary>
    public void GetBikingPackage()
    {
        MoneyData.SetValue("1000000");
        HeartData.BuyBagMaxLife(40);

        PlayerPrefs.SetInt("PackageD", 1);
        PlayerPrefs.SetInt("nBuyGoldPack", 4);

        PlayerPrefs.Save();
    }

    public void GetGold_1()
    {
    }

    public void GetGold_2()
    {
    }

    public void GetGold_3()
    {
    }

    public void GetGold_4()
    {
    }

    /// <summary>
    /// Returns true when the gold spent on upgrades totals at least 10000. Each stored level
    /// becomes a count by adding 1, so an unsaved gun at -1 counts 0. The price of every level from
    /// 0 up to that count minus 1 is then summed. For example, a unit at level 2 adds the prices of
    /// its entries 0, 1 and 2.
    /// </summary>
    public bool InitMoneyCheck()
    {
        nTotalMoney = 0;

        for (int i = 0; i < sSkillType.Length; i++)
        {
            nSkillLevel[i] = int.Parse(SkillDataStats.GetSkillLevel(sSkillType[i]).Descryption()) + 1;
        }
        for (int i = 0; i < sUnitType.Length; i++)
        {
            nUnitLevel[i] = int.Parse(CharacterStats.GetLevel(sUnitType[i]).Descryption()) + 1;
        }
        for (int i = 0; i < sGunType.Length; i++)
        {
            nGunLevel[i] = int.Parse(PlayerPrefs.GetString(sGunType[i].Encryption(), "-1".Encryption()).Descryption()) + 1;
        }
        for (int i = 0; i < sSwordType.Length; i++)
        {
            nSwordLevel[i] = int.Parse(PlayerPrefs.GetString(sSwordType[i].Encryption(), "-1".Encryption()).Descryption()) + 1;
        }

        for (int i = 0; i < sUnitType.Length; i++)
        {
            for (int j = 0; j < nUnitLevel[i]; j++)
            {
                nTotalMoney += int.Parse(CharacterStats.GetCharacterData(sUnitType[i], j).dataPrice.Descryption());
            }
        }
        for (int i = 0; i < sSkillType.Length; i++)
        {
            for (int j = 0; j < nSkillLevel[i]; j++)
            {
                // Level 0 of the first three skills, like level 0 of the first gun and sword
                // below, is skipped and adds nothing to the total.
                if ((i == 0 || i == 1 || i == 2) && j == 0)
                {
                    continue;
                }
                else
                {
                    nTotalMoney += int.Parse(SkillDataStats.GetSkillData(sSkillType[i], j).price.Descryption());
                }
            }
        }
        for (int i = 0; i < sGunType.Length; i++)
        {
            for (int j = 0; j < nGunLevel[i]; j++)
            {
                if (i == 0 && j == 0)
                {
                    continue;
                }
                else
                {
                    nTotalMoney += int.Parse(WeaponData.GetWeaponData(sGunType[i].Encryption(), j).price.Descryption());
                }
            }
        }
        for (int i = 0; i < sSwordType.Length; i++)
        {
            for (int j = 0; j < nSwordLevel[i]; j++)
            {
                if (i == 0 && j == 0)
                {
                    continue;
                }
                else
                {
                    nTotalMoney += int.Parse(WeaponData.GetWeaponData(sSwordType[i].Encryption(), j).price.Descryption());
                }
            }
        }

        Debug.Log("nTotalMoney ? : " + nTotalMoney);
        // For example, a total of 9999 returns false and 10000 returns true.
        if (nTotalMoney >= 10000)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a fixed (1,1) scale whatever the screen size.
    /// </summary>
    public Vector2 GetScale()
    {
        float width = Screen.width;
        float height = Screen.height;
        float tempWidth = width / 1280;
        float tempHeight = height / 720;

        return new Vector2(1, 1);
    }
}
