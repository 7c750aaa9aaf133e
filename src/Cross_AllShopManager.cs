using UnityEngine;

/// <summary>
/// On GameDataManager.ALL_SHOP_Popup: shows one page per ShopType, switched by the tab buttons;
/// the close button or the back key hides the popup.
/// </summary>
public class Cross_AllShopManager : MonoBehaviour
{
    public enum ShopType
    {
        Gold,
        Skill,
    }

    /// <summary>
    /// Indexed by ShopType: the page and its tab button.
    /// </summary>
    public GameObject[] go_Page;
    public UIEventListener[] btn_Tab;
    public UIEventListener btn_Close;

    void Start()
    {
        for (int i = 0; i < btn_Tab.Length; i++)
        {
            btn_Tab[i].onClick = TabClick;
        }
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

    void TabClick(GameObject go)
    {
        for (int i = 0; i < btn_Tab.Length; i++)
        {
            if (btn_Tab[i].gameObject == go)
            {
                MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
                ShowPopup((ShopType)i);
            }
        }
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
