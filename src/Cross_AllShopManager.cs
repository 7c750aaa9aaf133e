using UnityEngine;

/// <summary>
/// On GameDataManager.ALL_SHOP_Popup: shows the page of one ShopType; the close button or the back
/// key hides the popup.
/// </summary>
public class Cross_AllShopManager : MonoBehaviour
{
    public enum ShopType
    {
        Gold,
        Skill,
    }

    /// <summary>
    /// Indexed by ShopType.
    /// </summary>
    public GameObject[] go_Page;
    public UIEventListener btn_Close;

    void Start()
    {
        btn_Close.onClick = Close;
    }

    public void ShowPopup(ShopType shopType)
    {
        for (int i = 0; i < go_Page.Length; i++)
        {
            go_Page[i].SetActive(i == (int)shopType);
        }
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackClose);
    }

    void Close(GameObject go)
    {
        BackClose();
    }

    void BackClose()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }
}
