/*
 * Keeps one skill card in step with its stored level. RefreshStats picks the visible ButtonType
 * group, loads the current and next SkillDataArr for that level, and writes the price and stat
 * labels. Levels are compared in encoded form through Encryption, and decoded with Descryption for
 * arithmetic. A level of -1 means the skill is not owned. Buy and upgrade clicks on ButtonType 1
 * and 2 open the shared popup manager with RefreshStats as the callback, so the card redraws after
 * the popup completes.
 */
using UnityEngine;

public class SkillStats : MonoBehaviour
{
    public string type;

    public string strInfo;

    public SkillDataArr currentData;
    public SkillDataArr nextData;

    public UILabel Label_Atk;
    public UILabel Label_Hitcount;
    public UILabel Label_Cooldown;
    public UILabel Label_EffectTime;
    public UILabel Label_HP;
    
    public UILabel Label_Price;

    public UILabel Label_Level;

    /// <summary>
    /// Group indexes as RefreshStats uses them: 0 locked, 1 buy, 2 upgrade, 3 max level.
    /// </summary>
    public GameObject[] ButtonType;

    /// <summary>
    /// Only matters while the level is -1: true shows the locked group, and false lets the skill be
    /// bought.
    /// </summary>
    public bool isLock = true;
    void Awake()
    {
        // This wiring needs UIEventListener components on ButtonType 1 and 2.
        ButtonType[1].GetComponent<UIEventListener>().onClick = BuyPopupOn;
        ButtonType[2].GetComponent<UIEventListener>().onClick = UpgradePopupOn;
    }

    void BuyPopupOn(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // The object's name must parse as an int; it is the offset from SKILL_0.
        MonoSingleton<SHOP_MainPopupManager>.inst.PopupSkillSetting((ePopupType)(int.Parse(gameObject.name) + (int)ePopupType.SKILL_0), true, this, RefreshStats);
    }
    void UpgradePopupOn(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<SHOP_MainPopupManager>.inst.PopupSkillSetting((ePopupType)(int.Parse(gameObject.name)+ (int)ePopupType.SKILL_0), false, this, RefreshStats);
    }

    public void RefreshStats()
    {
        // Hides all groups first. Each branch below then turns exactly one group back on.
        for (int i = 0; i < ButtonType.Length; i++)
        {
            ButtonType[i].SetActive(false);
        }
        // Shows the stored level plus one, so a stored 0 appears as "Lv.1". A stored -1 would show
        // "Lv.0", and the branches below replace or clear that text.
        Label_Level.text = "Lv." + (int.Parse(TextMeshExtension.Descryption(
                            SkillDataStats.GetSkillLevel(type))) + 1);
        // Compares the encoded forms directly, so the stored value has to equal Encryption("-1")
        // exactly.
        if (SkillDataStats.GetSkillLevel(type) == TextMeshExtension.Encryption("-1") && this.isLock)
        {
            ButtonType[0].SetActive(true);
            Label_Level.text = string.Empty;
            // A locked skill previews level 0 data as both its current and its next data.
            currentData = SkillDataStats.GetSkillData(type, 0);
            nextData = SkillDataStats.GetSkillData(type, 0);
        }
        else if (SkillDataStats.GetSkillLevel(type) == TextMeshExtension.Encryption((SkillDataStats.MaxLevel[int.Parse(this.transform.name)] - 1).ToString()))
        {
            gameObject.GetComponent<UISprite>().color = Color.white;
            ButtonType[3].SetActive(true);
            currentData = SkillDataStats.GetSkillData(type, SkillDataStats.MaxLevel[int.Parse(this.transform.name)] - 1);
            nextData = null;
        }
        else
        {
            // This branch is reached for level -1 on an unlocked card, or for any owned level
            // below max.
            if (int.Parse(TextMeshExtension.Descryption(SkillDataStats.GetSkillLevel(type))) == -1)
            {
                // These two types are raised from -1 by SetSkillLevel as soon as the card is
                // shown, and are then treated as upgradeable.
                if (type == "*75U" || type == "</+Vr{'")
                {
                    SkillDataStats.SetSkillLevel(type);
                    Label_Level.text = "Lv." + (int.Parse(TextMeshExtension.Descryption(
                                SkillDataStats.GetSkillLevel(type))) + 1);
                    gameObject.GetComponent<UISprite>().color = Color.white;
                    ButtonType[2].SetActive(true);
                    // Label_Price is re-pointed to the Label_Gold child of whichever group is
                    // shown.
                    Label_Price = ButtonType[2].transform.Find("Label_Gold").GetComponent<UILabel>();
                }
                else
                {
                    ButtonType[1].SetActive(true);
                    Label_Price = ButtonType[1].transform.Find("Label_Gold").GetComponent<UILabel>();
                }
            }
            else
            {
                gameObject.GetComponent<UISprite>().color = Color.white;
                ButtonType[2].SetActive(true);
                Label_Price = ButtonType[2].transform.Find("Label_Gold").GetComponent<UILabel>();
            }
            // The level is read again after a possible SetSkillLevel. At level 2, for example,
            // current is the level 2 data and next is the level 3 data.
            currentData = SkillDataStats.GetSkillData(type,
                int.Parse(TextMeshExtension.Descryption(SkillDataStats.GetSkillLevel(type))));
            nextData = SkillDataStats.GetSkillData(type,
                int.Parse(TextMeshExtension.Descryption(SkillDataStats.GetSkillLevel(type))) + 1);
            Label_Price.text = TextMeshExtension.Descryption(nextData.price);
        }
        if (currentData != null)
        {
            if (Label_Atk != null)
            {
                Label_Atk.text = TextMeshExtension.Descryption(currentData.damage);
            }
            if (Label_Hitcount != null)
            {
                // The hit count shown is duringtime times two, parsed with the invariant culture,
                // so "1.5" shows 3.
                Label_Hitcount.text = (float.Parse(TextMeshExtension.Descryption(currentData.duringtime), System.Globalization.CultureInfo.InvariantCulture) * 2).ToString();
            }
            if (Label_Cooldown != null)
            {
                Label_Cooldown.text = TextMeshExtension.Descryption(currentData.cooldown);
            }
            if (Label_EffectTime != null)
            {
                Label_EffectTime.text = TextMeshExtension.Descryption(currentData.duringtime);
            }
            if (Label_HP != null)
            {
                // The HP label is also filled from the damage field.
                Label_HP.text = TextMeshExtension.Descryption(currentData.damage);
            }
        }
    }
}
