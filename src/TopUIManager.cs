/*
 * Drives the top bar. It keeps the coin label in step through MoneyData.OnValueChangeDelegate,
 * shows the next wave, and routes the back and coin-shop buttons. On each enable it may also show
 * one package offer. isSceneChange blocks a second scene load once back has been pressed.
 */
using UnityEngine;

public class TopUIManager : MonoSingleton<TopUIManager>
{
    public UILabel txt_Coin;
    public UIEventListener btn_CoinShop;
    public UIEventListener btn_Back;
    public UILabel txt_Stage;

    public GameObject go_PackageShop;

    /// <summary>
    /// Static, so the offer rotation is shared by every instance and kept across scene loads.
    /// </summary>
    static int nShowPopup = 0;

    private bool isSceneChange = false;
    void OnEnable()
    {
        MoneyData.OnValueChangeDelegate += SetCoinText;

        // Assigned with = rather than +=, so enabling again replaces these handlers instead of
        // stacking them.
        btn_Back.onClick = OnBack;
        btn_CoinShop.onClick = BuyCoin;

        txt_Coin.text = MoneyData.GetValue();

        // Stage "100" shows "COMING SOON". Any other stage shows the stored stage plus one, so "4"
        // shows "WAVE\n5".
        if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()) != "100")
        {
            txt_Stage.text = "WAVE\n" + (int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) + 1).ToString();
        }
        else
        {
            txt_Stage.text = "COMING SOON";
        }

        // The counter picks one of three offers in turn. For example, the fourth enable (counter
        // 3) gives offer 0.
        int nOffer = nShowPopup % 3;
        int nWave = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) + 1;
        // Offers appear only for waves 10 to 30 with under 5000 coins, or waves 31 to 100 with
        // under 8000. Outside those ranges nothing is shown, but the counter still advances.
        if (nWave >= 10 && nWave <= 30 && int.Parse(MoneyData.GetValue()) < 5000)
        {
            switch (nOffer)
            {
                case 0:
                    MonoSingleton<GameDataManager>.inst.GoldPackageOn();
                    break;
                case 1:
                    MonoSingleton<GameDataManager>.inst.ADRemovePackageOn();
                    break;
                case 2:
                    MonoSingleton<GameDataManager>.inst.BagPackageOn();
                    break;
            }

        }
        else if (nWave > 30 && nWave <= 100 && int.Parse(MoneyData.GetValue()) < 8000)
        {
            switch (nOffer)
            {
                case 0:
                    MonoSingleton<GameDataManager>.inst.BagPackageOn();
                    break;
                case 1:
                    // Offer 1 shows its popup only when InitMoneyCheck returns true; otherwise
                    // that turn shows nothing.
                    if (MonoSingleton<GameDataManager>.inst.InitMoneyCheck())
                    {
                        MonoSingleton<GameDataManager>.inst.AllInitPopupOn();
                    }
                    break;
                case 2:
                    MonoSingleton<GameDataManager>.inst.BikingPackageOn();
                    break;
            }
        }
        nShowPopup++;
    }

    void OnDisable()
    {
        MoneyData.OnValueChangeDelegate -= SetCoinText;
    }

    void OnBack(GameObject go)
    {
        if (isSceneChange == false)
        {
            isSceneChange = true;

            // Calls AdmobOn only when the "admob2" pref is 1; the pref defaults to 0.
            if (PlayerPrefs.GetInt("admob2", 0) == 1)
            {
                MonoSingleton<AdmobManager>.inst.AdmobOn();
            }
            MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
        }
    }

    /// <summary>
    /// Same steps as OnBack, but callable without a GameObject. It shares the isSceneChange guard,
    /// so only the first of the two calls loads the scene.
    /// </summary>
    public void OnBackWORLD()
    {
        if (isSceneChange == false)
        {
            isSceneChange = true;

            if (PlayerPrefs.GetInt("admob2", 0) == 1)
            {
                MonoSingleton<AdmobManager>.inst.AdmobOn();
            }
            MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
        }
    }


    void SetCoinText(string val)
    {
        txt_Coin.text = val;
    }

    /// <summary>
    /// The purchase popups call this with null when money is short; the go argument is not used.
    /// </summary>
    public void BuyCoin(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Gold);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.SHOP_CLICK);
    }
}
