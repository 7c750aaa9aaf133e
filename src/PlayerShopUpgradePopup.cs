/*
 * Shows a confirm dialog that compares a character's current and next-level stats and price, then
 * charges for the upgrade. OnPopup fills the text meshes and stores the caller's callback. The
 * upgrade button's handler compares the player's money with the price read back from txt_Price.
 * When the player can pay, it runs the callback, plays a sound and passes the negated price to
 * MoneyData; otherwise it opens the coin shop. OnEnable and OnDisable add and remove the button
 * handlers and the volume registration as a pair, so each enable adds them only once.
 */
using UnityEngine;

public class PlayerShopUpgradePopup : MonoBehaviour {

    public GameObject go_Pop;

    public tk2dTextMesh txt_CurrentLevel;
    public tk2dTextMesh txt_NextLevel;
    public tk2dTextMesh txt_CurrentAttack;
    public tk2dTextMesh txt_CurrentShot;
    public tk2dTextMesh txt_CurrentHp;
    public tk2dTextMesh txt_NextAttack;
    public tk2dTextMesh txt_NextShot;
    public tk2dTextMesh txt_NextHp;
    public tk2dTextMesh txt_Price;

    public tk2dUIItem btn_Back;
    public tk2dUIItem btn_Upgrade;

    public AudioClip clip_Upgrade;
    AudioSource source_Effect;

    /// <summary>
    /// Completion callback set by OnPopup and cleared after every upgrade click, whether or not the
    /// player paid.
    /// </summary>
    System.Action Upgrade;

    void Update()
    {
        // While the popup object is active, this pins it to iniPosition every frame. The (0,0,-35)
        // placement set in OnPopup therefore holds only until the next Update moves it to x =
        // -300.
        if (go_Pop.activeSelf)
        {
            go_Pop.transform.position = iniPosition;
        }
    }

    Vector3 iniPosition = new Vector3(-300f, 0f, -35f);
    /// <summary>
    /// Every shown value is the Descryption result of a CharData field. UpgradeClicked later parses
    /// the price text with int.Parse, so it has to be an integer string.
    /// </summary>
    public void OnPopup(CharData currentData, CharData nextData, System.Action onComplete)
    {
        go_Pop.SetActive(true);
        go_Pop.transform.position = new Vector3(0f, 0f, -35f);
        Upgrade = onComplete;
        TextMeshExtension.SetText(txt_CurrentLevel, "Lv " + TextMeshExtension.Descryption(currentData.dataLevel));
        TextMeshExtension.SetText(txt_CurrentAttack, TextMeshExtension.Descryption(currentData.dataAttackDamage));
        TextMeshExtension.SetText(txt_CurrentShot, TextMeshExtension.Descryption(currentData.dataArrowDamage));
        TextMeshExtension.SetText(txt_CurrentHp, TextMeshExtension.Descryption(currentData.dataMaxHP));
        TextMeshExtension.SetText(txt_NextLevel, "Lv " + TextMeshExtension.Descryption(nextData.dataLevel));
        TextMeshExtension.SetText(txt_NextAttack, TextMeshExtension.Descryption(nextData.dataAttackDamage));
        TextMeshExtension.SetText(txt_NextShot, TextMeshExtension.Descryption(nextData.dataArrowDamage));
        TextMeshExtension.SetText(txt_NextHp, TextMeshExtension.Descryption(nextData.dataMaxHP));
        TextMeshExtension.SetText(txt_Price, TextMeshExtension.Descryption(nextData.dataPrice));
    }

    void OnEnable()
    {
        // Reuses one AudioSource across enables and adds a new one only when none exists yet.
        if (source_Effect == null)
        {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }
        source_Effect.playOnAwake = false;
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);

        btn_Back.OnClick += OffPopup;
        btn_Upgrade.OnClick += UpgradeClicked;
    }

    void OnDisable()
    {
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);

        btn_Back.OnClick -= OffPopup;
        btn_Upgrade.OnClick -= UpgradeClicked;
    }

    void OffPopup()
    {
        go_Pop.SetActive(false);
    }
    void UpgradeClicked()
    {
        // The price comes back from the displayed text. For example, money "500" against price
        // "300" takes the paying branch, and money "200" opens the coin shop.
        if (int.Parse(MoneyData.GetValue()) >= int.Parse(txt_Price.text))
        {
            if (Upgrade != null)
            {
                Upgrade();
            }
            SoundPlayManager.playClip(source_Effect, clip_Upgrade);
            // Passes the negated price as a string, so "300" becomes "-300".
            MoneyData.SetValue((int.Parse(txt_Price.text) * -1).ToString());
        }
        else
        {
            MonoSingleton<TopUIManager>.inst.BuyCoin(null);
        }
        // Clears the callback so that a later click cannot run the same upgrade again.
        Upgrade = null;
        go_Pop.SetActive(false);
    }
}
