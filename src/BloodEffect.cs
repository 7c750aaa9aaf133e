/*
 * Drives the screen-edge hit flash and the game-over screen. OnEffect tints every SideSprite red
 * or green and sets their alpha from the damage percent, then starts Disappear, which fades them
 * out and deactivates this object. A percent of 0 instead plays a lose clip and runs FailWave,
 * which can show the castle-destroyed tween and ads before it opens the lose panel with the stage
 * prize. The panel's buttons lead to the world map, a retry that costs a heart, the shop, or a
 * rewarded ad whose callback counts the prize label up to double.
 */
using UnityEngine;
using System.Collections;

public class BloodEffect : MonoBehaviour {
    public UISprite[] SideSprite;
    public GameObject go_Lose;
    public UILabel txt_Point;
    public UILabel txt_Score;
    public UIEventListener btn_Regame;
    public UIEventListener btn_Quit;
    public UIEventListener btn_SHOP;
    public UIEventListener btn_ADVIEW;
    AudioSource source_BGM;
    public AudioClip[] clip_BGM;
    public bool isCastleDestroy = false;
    public GameObject go_CastleDestroy_back;
    public GameObject go_CastleDestroy;
    /// <summary>
    /// Alpha computed by OnEffect from the hit percent.
    /// </summary>
    float fTarget;
    /// <summary>
    /// Holds the starting color of the current fade, so Disappear lerps from the alpha OnEffect
    /// set. Awake starts it at white, so only its alpha changes later.
    /// </summary>
    Color color;
    /// <summary>
    /// Set when a retry was refused for lack of hearts, and cleared on every enable.
    /// </summary>
    bool bRegame;

    void Awake()
    {
        color = Color.white;
    }

    void OnEnable()
    {
        if (source_BGM == null)
        {
            // The AudioSource is added only on the first enable and then reused, so repeated
            // enables don't stack components.
            source_BGM = gameObject.AddComponent<AudioSource>();
        }
        source_BGM.playOnAwake = false;

        // Registered here and removed in OnDisable, so the pair must stay balanced across enable
        // cycles.
        VolumeManager.AddVolumeController(source_BGM, SOUNDTYPE.SOUND);

        // Plain assignment replaces any earlier handler, so re-enabling does not add duplicate
        // click callbacks.
        btn_Quit.onClick = OnMain;
        btn_Regame.onClick = OnRegame;
        btn_SHOP.onClick = OnShop;
        btn_ADVIEW.onClick = ADReward;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            btn_ADVIEW.gameObject.SetActive( false );
        }

        // The ad button's final state depends on both checks. A prize of 0 or less always hides
        // it, and a positive prize shows it only when the network is reachable. For example, prize
        // 120 while offline stays hidden.
        int requestMoney = int.Parse(GameDataManager.inst.clearPrize.Descryption());

        if (requestMoney <= 0)
        {
            btn_ADVIEW.gameObject.SetActive(false);
        }
        else if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            btn_ADVIEW.gameObject.SetActive(true);
        }

        // Clears the retry flag for this appearance.
        bRegame = false;


    }

    void OnDisable()
    {
        VolumeManager.RemoveVolumeController(source_BGM, SOUNDTYPE.SOUND);
        AdmobManager.inst.Banner_Hide();
    }

    void Update()
    {
    }

    /// <summary>
    /// Same steps as BackOnMain. The back-key handler is removed first so it can't fire again after
    /// the scene change starts.
    /// </summary>
    void OnMain(GameObject go)                      // 월드맵으로 넘어가자
    {
        AdmobManager.inst.Banner_Hide();
        GameDataManager.inst.BackButtonEventRemove(BackOnMain);
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        StageBGMManager.inst.OffBGM();
        GameDataManager.inst.Go_Scene("WORLD", false);
    }

    /// <summary>
    /// Back-key counterpart of OnMain. It is registered only in OnEffect's game-over branch.
    /// </summary>
    void BackOnMain()
    {
        AdmobManager.inst.Banner_Hide();
        GameDataManager.inst.BackButtonEventRemove(BackOnMain);
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        StageBGMManager.inst.OffBGM();
        GameDataManager.inst.Go_Scene("WORLD", false);
    }

    void OnRegame(GameObject go)                    // 게임 다시하기
    {
        GameDataManager.inst.BackButtonEventRemove(BackOnMain);
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        // While the loading overlay is up, a scene change is already in progress, so further taps
        // are ignored.
        if (GameDataManager.inst.pf_Loading.activeSelf)
            return;

        // Stage 100 is the last one, so a retry there goes to the ending scene and spends no
        // heart.
        if (int.Parse(GameDataManager.inst.GetCurrentStage().Descryption()) == 100)
        {
            AdmobManager.inst.Banner_Hide();
            GameDataManager.inst.Go_Scene("ENDING", false);
        }
        else
        {
            // Each retry spends one heart. With no hearts left, the life popup opens instead and
            // no scene loads.
            if (HeartData.HeartNum() > 0)
            {
                if (GameDataManager.inst.pf_Loading.activeSelf)
                    return;
                HeartData.HeartMinus();
                StageBGMManager.inst.OffBGM();
                AdmobManager.inst.Banner_Hide();
                GameDataManager.inst.Go_Scene("_game", true);
            }
            else
            {
                bRegame = true;
                GameDataManager.inst.LifePopup.gameObject.SetActive(true);
            }
        }
       
    }

    void OnShop(GameObject go)                      // 상점으로 이동(스킬 정보)
    {
        GameDataManager.inst.BackButtonEventRemove(BackOnMain);
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        AdmobManager.inst.Banner_Hide();
        StageBGMManager.inst.OffBGM();
        GameDataManager.inst.Go_Scene("SHOP", false);
    }

    public void OnEffect(float percent, bool isGreen = false)
    {
        if(isGreen)
        {
            for (int i = 0; i < SideSprite.Length; i++)
            {
                SideSprite[i].spriteName = "g01";
            }
        }
        else
        {
            for (int i = 0; i < SideSprite.Length; i++)
            {
                SideSprite[i].spriteName = "r01";
            }
        }

        // Any nonzero percent is a hit flash, and exactly 0 means game over.
        if (percent != 0)
        {
            // Alpha is inversely proportional to percent. For example, 0.3 gives alpha 0.7, and 1
            // gives alpha 0, so Disappear deactivates the object at once.
            fTarget = 1 - 1 * percent;
            color.a = fTarget;

            for (int i = 0; i < SideSprite.Length; i++)
            {
                SideSprite[i].color = color;
            }

            // Restarting by name keeps only one fade running, so a new hit resets the fade to the
            // new alpha.
            StopCoroutine("Disappear");
            StartCoroutine("Disappear");
        }
        else  // 게임 오버
        {
            // Guards against running the game-over sequence twice once the lose panel is showing.
            if (go_Lose.activeSelf)
                return;
            GameDataManager.inst.BackButtonEventAdd(BackOnMain);
            if (VolumeManager.volume_SOUND != 0)
            {
                // One clip is picked at random, and it plays only when the sound volume isn't
                // muted.
                source_BGM.PlayOneShot(clip_BGM[Random.Range(0, clip_BGM.Length)]);
            }
            StageBGMManager.inst.OffBGM();

            // Stops any running fade, since its final SetActive(false) on this object would also
            // stop FailWave.
            StopCoroutine("Disappear");
            StartCoroutine(FailWave());
        }
    }

    IEnumerator Disappear()
    {
        float timer = 0;

        // Reads only the first sprite, so SideSprite needs at least one entry.
        while (SideSprite[0].color.a > 0)
        {
            yield return null;
            // Dividing by 2 makes the lerp reach clear after about two seconds, whatever the
            // starting alpha.
            timer += Time.deltaTime / 2;
            for (int i = 0; i < SideSprite.Length; i++)
            {
                SideSprite[i].color = Color.Lerp(color, Color.clear, timer);
            }
        }
            

        // Deactivating the object ends the effect and triggers OnDisable.
        gameObject.SetActive(false);
    }

    void ADReward(GameObject go)
    {
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if (ADUtils.UnityAdsManager.IsReady())
        {
            ADUtils.UnityAdsManager.ShowAd(GetGold);
            // Hidden right after the ad starts, so the reward can't be requested twice.
            btn_ADVIEW.gameObject.SetActive(false);
        }
        else
        {
            GameDataManager.inst.NetworkError.SetActive(true);
        }
    }

    /// <summary>
    /// Ad callback: only a successful view starts the money animation.
    /// </summary>
    void GetGold(bool _success)
    {
        if (_success)
        {
            GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.AD_REWARD);
            StartCoroutine("UpdateMoney");
        }
        else
            Debug.Log("ADS ERROR");
    }

    IEnumerator UpdateMoney()
    {
        // Adds the prize once more and animates the label from the prize toward twice the prize.
        int point = int.Parse(GameDataManager.inst.clearPrize.Descryption());
        int requestMoney = point;

        MoneyData.SetValue(point.ToString());

        int plus = 1;

        // Step size grows with the prize so the count-up takes a similar number of ticks. Bands
        // are <100→5, 100–499→13, 500–999→23, 1000–1999→31, 2000–4999→54, else 107.
        if (point < 100)
            plus = 5;
        else if (point >= 100 && point < 500)
            plus = 13;
        else if (point >= 500 && point < 1000)
            plus = 23;
        else if (point >= 1000 && point < 2000)
            plus = 31;
        else if (point >= 2000 && point < 5000)
            plus = 54;
        else
            plus = 107;


        // For example, a prize of 250 uses steps of 13. After 19 ticks requestMoney is 3, and the
        // label shows 497. A prize no larger than its step skips the animation.
        while (requestMoney > plus)
        {
            yield return new WaitForSeconds(0.02f);
            point += plus;
            requestMoney -= plus;
            txt_Point.text = point.ToString();
        }

        point = int.Parse(GameDataManager.inst.clearPrize.Descryption());

        // Snaps the label to the exact doubled prize, since the stepped count stops short.
        txt_Point.text = (point * 2).ToString();

    }

    public void FailGoldReward()
    {
        MoneyData.SetValue(int.Parse(GameDataManager.inst.clearPrize.Descryption()).ToString());
    }

    void Admob_Call() //250411 게임 오버 시 광고
    {
        // Ad rule from PlayerPrefs: 1 shows on even stages, 2 on odd stages, 3 on every stage, and
        // other values show nothing. For example, value 1 at stage 12 shows an ad.
        int admobNum = PlayerPrefs.GetInt("admob7", 0);
        int curStage = int.Parse(GameDataManager.inst.GetCurrentStage().Descryption());

        switch (admobNum)
        {
            case 1:
                if (curStage % 2 == 0)
                {
                    AdmobManager.inst.AdmobOn();
                }
                break;
            case 2:
                if (curStage % 2 == 1)
                {
                    AdmobManager.inst.AdmobOn();
                }
                break;
            case 3:
                AdmobManager.inst.AdmobOn();
                break;
        }
    }

    IEnumerator FailWave()
    {
        if (isCastleDestroy)
        {
            go_CastleDestroy_back.SetActive(true);
            go_CastleDestroy.SetActive(true);
            // Resetting before PlayForward replays the scale tween from its start each time.
            go_CastleDestroy.GetComponent<TweenScale>().ResetToBeginning();
            go_CastleDestroy.GetComponent<TweenScale>().PlayForward();

            // The castle-destroyed visuals stay up for five seconds before the ad checks and the
            // lose panel.
            yield return new WaitForSeconds(5.0f);
            go_CastleDestroy_back.SetActive(false);

            // Ads are considered only after stage 9. The first rule also needs the stored
            // ContinueFail count below nContinue_Fail. Otherwise the second rule applies when its
            // pref is nonzero.
            if (int.Parse(GameDataManager.inst.GetCurrentStage().Descryption()) > 9)
            {
                if (PlayerPrefs.GetInt("admob6", 0) == 1 && PlayerPrefs.GetInt("ContinueFail", 0) < GameDataManager.inst.nContinue_Fail)
                    AdmobManager.inst.AdmobOn();
                else if (PlayerPrefs.GetInt("admob7", 0) != 0) //250411 추가
                    Admob_Call();
            }
        }
        go_Lose.SetActive(true);
        // Needs a child named Black under go_Lose, or Find returns null and this line throws.
        go_Lose.transform.Find("Black").gameObject.transform.localScale = GameDataManager.inst.GetScale();
        btn_Regame.gameObject.SetActive(false);
        btn_Quit.gameObject.SetActive(false);

        txt_Point.text = int.Parse(GameDataManager.inst.clearPrize.Descryption()).ToString();
        MoneyData.SetValue(int.Parse(GameDataManager.inst.clearPrize.Descryption()).ToString());

        // Counts lifetime wave deaths in PlayerPrefs. It is saved immediately so the count
        // survives a quit from the lose panel.
        int failWaveCount = PlayerPrefs.GetInt("WaveDie", 0);
        failWaveCount += 1;
        PlayerPrefs.SetInt("WaveDie", failWaveCount);

        PlayerPrefs.Save();

        txt_Score.text = string.Empty;
        btn_Regame.gameObject.SetActive(true);
        btn_Quit.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);

    }
}
