/*
 * Confirm dialog for a skill upgrade. It lists the current and next level, damage, hit count, cool
 * time and price. OnPopup fills only the rows whose current-value text object is active, which
 * lets one prefab serve skills with different stats, and it stores the completion callback.
 * ClickUpgrade charges against the displayed price. It runs the callback, plays the sound and
 * passes the negated price to MoneyData, or opens the coin shop when money is short, then clears
 * the callback and closes.
 */
using UnityEngine;

public class SkillUpgradePopup : MonoBehaviour {

    public GameObject go_Pop;

    public tk2dUIItem btn_Upgrade;
    public tk2dUIItem btn_Back;

    public tk2dTextMesh txt_CurrentLevel;
    public tk2dTextMesh txt_CurrentDamage;
    public tk2dTextMesh txt_CurrentHitCount;
    public tk2dTextMesh txt_CurrentCoolTime;
    public tk2dTextMesh txt_NextLevel;
    public tk2dTextMesh txt_NextDamage;
    public tk2dTextMesh txt_NextHitCount;
    public tk2dTextMesh txt_NextCoolTime;
    public tk2dTextMesh txt_Price;

    public AudioClip clip_Upgrade;
    AudioSource source_Effect;

    /// <summary>
    /// Cleared after every upgrade click. ClickBack leaves it set until the next OnPopup replaces
    /// it.
    /// </summary>
    System.Action OnUpgrade;

    void OnEnable()
    {
        if (source_Effect == null)
        {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }
        source_Effect.playOnAwake = false;
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);

        btn_Upgrade.OnClick += ClickUpgrade;
        btn_Back.OnClick += ClickBack;
    }

    void OnDisable()
    {
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);

        btn_Upgrade.OnClick -= ClickUpgrade;
        btn_Back.OnClick -= ClickBack;
    }


    void ClickUpgrade()
    {
        if (int.Parse(MoneyData.GetValue()) >= int.Parse(txt_Price.text))
        {
            if (OnUpgrade != null)
            {
                OnUpgrade();
            }
            SoundPlayManager.playClip(source_Effect, clip_Upgrade);
            MoneyData.SetValue((int.Parse(txt_Price.text) * -1).ToString());
        }
        else
        {
            MonoSingleton<TopUIManager>.inst.BuyCoin(null);
        }
        OnUpgrade = null;
        go_Pop.SetActive(false);
    }

    void ClickBack()
    {
        go_Pop.SetActive(false);
    }

    /// <summary>
    /// Fields are read from both currentData and nextData, so neither argument may be null.
    /// </summary>
    public void OnPopup(SkillDataArr currentData, SkillDataArr nextData, System.Action onComplete)
    {
        go_Pop.SetActive(true);

        OnUpgrade = onComplete;

        TextMeshExtension.SetText(txt_CurrentLevel, "Lv " + TextMeshExtension.Descryption(currentData.level));
        TextMeshExtension.SetText(txt_NextLevel, "Lv " + TextMeshExtension.Descryption(nextData.level));

        // Each row is checked with the current text's activeSelf, and the matching next text is
        // written under the same check.
        if (txt_CurrentDamage.gameObject.activeSelf)
        {
            TextMeshExtension.SetText(txt_CurrentDamage, TextMeshExtension.Descryption(currentData.damage));
            TextMeshExtension.SetText(txt_NextDamage, TextMeshExtension.Descryption(nextData.damage));
        }

        if (txt_CurrentHitCount.gameObject.activeSelf)
        {
            // Ids are compared in encoded form. The skill whose id encodes "immortal" shows
            // duringtime unchanged; other skills show it doubled, so "2.5" appears as 5.
            if (currentData.id == TextMeshExtension.Encryption("immortal"))
            {
                TextMeshExtension.SetText(txt_CurrentHitCount, float.Parse(TextMeshExtension.Descryption(currentData.duringtime), System.Globalization.CultureInfo.InvariantCulture).ToString());
                TextMeshExtension.SetText(txt_NextHitCount, float.Parse(TextMeshExtension.Descryption(nextData.duringtime), System.Globalization.CultureInfo.InvariantCulture).ToString());
            }
            else
            {
                TextMeshExtension.SetText(txt_CurrentHitCount, (float.Parse(TextMeshExtension.Descryption(currentData.duringtime), System.Globalization.CultureInfo.InvariantCulture) * 2).ToString());
                TextMeshExtension.SetText(txt_NextHitCount, (float.Parse(TextMeshExtension.Descryption(nextData.duringtime), System.Globalization.CultureInfo.InvariantCulture) * 2).ToString());
            }
        }
        if (txt_CurrentCoolTime.gameObject.activeSelf)
        {
            TextMeshExtension.SetText(txt_CurrentCoolTime, TextMeshExtension.Descryption(currentData.cooldown));
            TextMeshExtension.SetText(txt_NextCoolTime, TextMeshExtension.Descryption(nextData.cooldown));
        }

        // ClickUpgrade later parses this price text as an int.
        TextMeshExtension.SetText(txt_Price, TextMeshExtension.Descryption(nextData.price));
    }

}
