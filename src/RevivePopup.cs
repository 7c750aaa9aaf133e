/*
 * Handles the popup shown when the player dies. On enable it wires the buttons, registers the
 * back-button handler, may open one wave-dependent package offer, and shows the heart count. OK
 * spends 3 hearts to revive with full skill and unit gauges, HP spends 1 heart to revive, and No
 * or back plays the blood effect and may show an ad after stage 9. If the player has too few
 * hearts, both revive buttons open LifePopup instead.
 */
using UnityEngine;

public class RevivePopup : MonoBehaviour 
{
	public UILabel txt_Count;
	public UIEventListener btn_HP;
	public UIEventListener btn_OK;
	public UIEventListener btn_NO;
	public GameObject go_BuyBlood;
	public BloodEffect eff_Blood;
	public Player player;
	public Skill_Immotal skill;
	public GameObject go_Win;

	public UIProgressBar[] pgb_Skill;
	public UIProgressBar[] pgb_Unit;
      
    public GameObject PackagePopup;
    public UIEventListener BuyPackage;
    public UIEventListener ClosePackage;

    /// <summary>
    /// Set when a revive button finds too few hearts; reset on every enable.
    /// </summary>
    bool bRegame = false;
    /// <summary>
    /// Counts offers opened during this enable; only one branch of the wave chain can run, so it
    /// ends at 0 or 1.
    /// </summary>
    int nPackageCount;
	void OnEnable()
	{
		btn_NO.onClick = NoClicked;
		btn_OK.onClick = OkClicked;
		btn_HP.onClick = HpClicked;
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackNoClicked);
        ClosePackage.onClick = PackagePopupClose;
        BuyPackage.onClick = BuyClicked;
        
        bRegame = false;
        nPackageCount = 0;
        int Wave = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()));
        // Saved death counter: offers show only while it is even. From 0 an offer can show and 1
        // is stored; the next death reads 1 and shows none.
        int DiePopup = PlayerPrefs.GetInt("PopupWaveDie", 0);

        if (DiePopup % 2 == 0)
        {
            // Exact waves are tested first and the ranges last, so a wave such as 60 (not listed)
            // falls to the over-54 offer, 40 to over-36, and 10 to over-9. Waves of 9 or less that
            // are not listed get no offer.
            if (Wave == 2)
            {
                MonoSingleton<GameDataManager>.inst.GoldPackageOn();
                nPackageCount++;
            }

            else if (Wave == 4)
            {
                MonoSingleton<GameDataManager>.inst.ADRemovePackageOn();
                nPackageCount++;
            }

            else if (Wave == 6)
            {
                // Once an exact wave matches, the chain ends, so wave 6 with a false
                // InitMoneyCheck shows no offer at all; the same holds for 29, 49, 59, 74 and 89.
                if (MonoSingleton<GameDataManager>.inst.InitMoneyCheck())
                {
                    MonoSingleton<GameDataManager>.inst.AllInitPopupOn();
                    nPackageCount++;
                }
            }

            else if (Wave == 9)
            {
                MonoSingleton<GameDataManager>.inst.BagPackageOn();
                nPackageCount++;
            }

            else if (Wave == 14)
            {
                MonoSingleton<GameDataManager>.inst.DirectPackageAOn();
                nPackageCount++;
            }

            else if (Wave == 19)
            {
                MonoSingleton<GameDataManager>.inst.BagPackageOn();
                nPackageCount++;
            }

            else if (Wave == 24)
            {
                MonoSingleton<GameDataManager>.inst.BikingPackageOn();
                nPackageCount++;
            }

            else if (Wave == 29)
            {
                if (MonoSingleton<GameDataManager>.inst.InitMoneyCheck())
                {
                    MonoSingleton<GameDataManager>.inst.AllInitPopupOn();
                    nPackageCount++;
                }
            }

            else if (Wave == 34)
            {
                MonoSingleton<GameDataManager>.inst.BagPackageOn();
                nPackageCount++;
            }

            else if (Wave == 39)
            {
                MonoSingleton<GameDataManager>.inst.BikingPackageOn();
                nPackageCount++;
            }

            else if (Wave == 44)
            {
                MonoSingleton<GameDataManager>.inst.DirectPackageBOn();
                nPackageCount++;
            }

            else if (Wave == 49)
            {
                if (MonoSingleton<GameDataManager>.inst.InitMoneyCheck())
                {
                    MonoSingleton<GameDataManager>.inst.AllInitPopupOn();
                    nPackageCount++;
                }
            }

            else if (Wave == 54)
            {
                MonoSingleton<GameDataManager>.inst.BikingPackageOn();
                nPackageCount++;
            }

            else if (Wave == 59)
            {
                if (MonoSingleton<GameDataManager>.inst.InitMoneyCheck())
                {
                    MonoSingleton<GameDataManager>.inst.AllInitPopupOn();
                    nPackageCount++;
                }
            }

            else if (Wave == 64)
            {
                MonoSingleton<GameDataManager>.inst.DirectPackageCOn();
                nPackageCount++;
            }

            else if (Wave == 69)
            {
                MonoSingleton<GameDataManager>.inst.BikingPackageOn();
                nPackageCount++;
            }

            else if (Wave == 74)
            {
                if (MonoSingleton<GameDataManager>.inst.InitMoneyCheck())
                {
                    MonoSingleton<GameDataManager>.inst.AllInitPopupOn();
                    nPackageCount++;
                }
            }

            else if (Wave == 79)
            {
                MonoSingleton<GameDataManager>.inst.BikingPackageOn();
                nPackageCount++;
            }

            else if (Wave == 84)
            {
                MonoSingleton<GameDataManager>.inst.DirectPackageOn();
                nPackageCount++;
            }

            else if (Wave == 89)
            {
                if (MonoSingleton<GameDataManager>.inst.InitMoneyCheck())
                {
                    MonoSingleton<GameDataManager>.inst.AllInitPopupOn();
                    nPackageCount++;
                }
            }

            else if (Wave == 94)
            {
                MonoSingleton<GameDataManager>.inst.BikingPackageOn();
                nPackageCount++;
            }

            else if (Wave > 54)
            {
                MonoSingleton<GameDataManager>.inst.DirectPackageCOn();
                nPackageCount++;
            }

            else if (Wave > 36)
            {
                MonoSingleton<GameDataManager>.inst.DirectPackageBOn();
                nPackageCount++;
            }

            else if (Wave > 9)
            {
                MonoSingleton<GameDataManager>.inst.DirectPackageAOn();
                nPackageCount++;
            }
        }
        // Incremented on every opening, whether or not an offer was shown.
        PlayerPrefs.SetInt("PopupWaveDie", ++DiePopup);
        txt_Count.text = HeartData.HeartNum ().ToString ();
    }
    void ChangeValue(string val)
    {
        txt_Count.text = val.ToString();
    }

	void OnDisable()
	{

	}

	void Update()
	{
       
	}

	/// <summary>
	/// Costs 3 hearts. Turning the player object off and on again reruns its disable and enable
	/// callbacks before the skill revive.
	/// </summary>
	void OkClicked(GameObject go)
	{
        if (HeartData.HeartNum() < 3)
        {
            bRegame = true;
            MonoSingleton<GameDataManager>.inst.LifePopup.SetActive(true);
        }
        else 
        { 
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
            MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackNoClicked);
            HeartData.HeartMinus(3);
            player.gameObject.SetActive(false);
            player.gameObject.SetActive(true);
            skill.Revive();
            // On a won wave, Revive_Win handles the result; otherwise play resumes and every skill
            // and unit bar is refilled to 1.
            if (MonoSingleton<GameInterface>.inst.managerEnemyRespawner.CheckWin())
            {
				MonoSingleton<GameInterface>.inst.managerEnemyRespawner.Revive_Win ();
            }
            else 
            { 
                MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.game;
                for (int i = 0; i < pgb_Skill.Length; i++)
                {
                    pgb_Skill[i].value = 1;
                }

                for (int i = 0; i < pgb_Unit.Length; i++)
                {
                    pgb_Unit[i].value = 1;
                }
            }

            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Costs 1 heart, leaves the skill and unit bars as they are, and calls skill.Revive only when
	/// the wave is not already won.
	/// </summary>
	void HpClicked(GameObject go)
	{
        if (HeartData.HeartNum() < 1)
        {
            bRegame = true;
            MonoSingleton<GameDataManager>.inst.LifePopup.SetActive(true);
         }
        else 
        { 
            MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackNoClicked);
            HeartData.HeartMinus(1);
            MonoSingleton<AdmobManager>.inst.Banner_Hide();

            player.gameObject.SetActive(false);
            player.gameObject.SetActive(true);

            if (MonoSingleton<GameInterface>.inst.managerEnemyRespawner.CheckWin())
            {
                MonoSingleton<GameInterface>.inst.managerEnemyRespawner.Revive_Win();
            }
            else
            {
                MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.game;
                skill.Revive();
            }

            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            gameObject.SetActive(false);
        }
    }

    void NoClicked(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackNoClicked);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        eff_Blood.gameObject.SetActive(true);
        eff_Blood.OnEffect (0, false);
        // Ads are considered only above stage 9. If admob6 is 1 and ContinueFail is below
        // nContinue_Fail, the ad shows directly; otherwise a nonzero admob7 passes the choice to
        // Admob_Call.
        if (int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) > 9)
        {
            if (PlayerPrefs.GetInt("admob6", 0) == 1 && PlayerPrefs.GetInt("ContinueFail", 0) < MonoSingleton<GameDataManager>.inst.nContinue_Fail)
            {
                MonoSingleton<AdmobManager>.inst.AdmobOn();
            }
            else if (PlayerPrefs.GetInt("admob7", 0) != 0)
            {
                Admob_Call();
            }
        }
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Same steps as NoClicked, for the device back button.
    /// </summary>
    void BackNoClicked()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackNoClicked);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        eff_Blood.gameObject.SetActive(true);
        eff_Blood.OnEffect(0, false);
        if (int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) > 9)
        {
            if (PlayerPrefs.GetInt("admob6", 0) == 1 && PlayerPrefs.GetInt("ContinueFail", 0) < MonoSingleton<GameDataManager>.inst.nContinue_Fail)
            {
                MonoSingleton<AdmobManager>.inst.AdmobOn();
            }
            else if (PlayerPrefs.GetInt("admob7", 0) != 0)
            {
                Admob_Call();
            }
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// admob7 picks the rule: 1 shows ads on even stages, 2 on odd stages, 3 on every stage, and
    /// any other value on none. Example: stage 12 shows an ad under 1 but not under 2.
    /// </summary>
    void Admob_Call()
    {
        int admobnum = PlayerPrefs.GetInt("admob7", 0);
        int nowstage = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()));

        switch (admobnum)
        {
            case 1:
                if (nowstage % 2 == 0)
                {
                    MonoSingleton<AdmobManager>.inst.AdmobOn();
                }
                break;
            case 2:
                if (nowstage % 2 == 1)
                {
                    MonoSingleton<AdmobManager>.inst.AdmobOn();
                }
                break;
            case 3:
                MonoSingleton<AdmobManager>.inst.AdmobOn();
                break;
        }
    }

    /// <summary>
    /// Buying only closes the package popup here.
    /// </summary>
    void BuyClicked(GameObject go)
    {
        PackagePopupClose(null);
    }

    void PackagePopupClose(GameObject go)
    {
        PackagePopup.SetActive(false);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPackagePopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }

    void BackPackagePopupClose()
    {
        PackagePopup.SetActive(false);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPackagePopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }
    /// <summary>
    /// Rewrites the heart label on every GUI event, so heart changes made through LifePopup appear
    /// without another call.
    /// </summary>
    void OnGUI()
    {
        txt_Count.text = HeartData.HeartNum().ToString();
    }
}
