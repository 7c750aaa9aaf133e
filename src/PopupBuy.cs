/*
 * Singleton confirm dialog for buying a weapon. OnPopup plays the animation clip named by the
 * item's decoded id, shows the name and price, and stores the callback. BuyItem compares money
 * with the displayed price. If the player can pay, it runs the callback, plays the buy sound and
 * passes the negated price to MoneyData; otherwise it opens the coin shop. Both paths end in
 * OffPopup, which clears the callback and hides the popup.
 */
using UnityEngine;

public class PopupBuy : MonoSingleton<PopupBuy>
{

    public GameObject go_Pop;

    public tk2dSpriteAnimator animItemView;
    public tk2dTextMesh txt_Itemname;
    public tk2dTextMesh txt_Price;

    public tk2dUIItem btn_Buy;
    public tk2dUIItem btn_Back;

    public AudioClip clip_Buy;
    AudioSource source_Effect;

    System.Action actionBuy;

    public void OnPopup(WeaponDataArr currentData, string ItemName, System.Action onComplete)
    {
        go_Pop.SetActive(true);
        actionBuy = onComplete;
        animItemView.Play(TextMeshExtension.Descryption(currentData.id));
        TextMeshExtension.SetText(txt_Itemname, ItemName);
            TextMeshExtension.SetText(txt_Price, TextMeshExtension.Descryption(currentData.price));
    }

    void OnEnable()
    {
        if (source_Effect == null)
        {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }
        source_Effect.playOnAwake = false;
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);

        btn_Back.OnClick += OffPopup;
        btn_Buy.OnClick += BuyItem;
    }

    void OnDisable()
    {
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);

        btn_Back.OnClick -= OffPopup;
        btn_Buy.OnClick -= BuyItem;
    }

    void OffPopup()
    {
        actionBuy = null;
        go_Pop.SetActive(false);
    }
    void BuyItem()
    {
        // Both values are parsed with int.Parse, so non-integer text throws here.
        if (int.Parse(MoneyData.GetValue()) >= int.Parse(txt_Price.text))
        {
            if (actionBuy != null)
            {
                actionBuy();
            }
            SoundPlayManager.playClip(source_Effect, clip_Buy);
            MoneyData.SetValue((int.Parse(txt_Price.text) * -1).ToString());
        }
        else
        {
            MonoSingleton<TopUIManager>.inst.BuyCoin(null);
        }
        // The back button uses the same close path, so a cancelled popup also drops its callback.
        OffPopup();
    }
}
