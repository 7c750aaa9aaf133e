/*
 * Runs a skill screen with two equip slots, a detail panel, and buy and upgrade actions for each
 * skill. selectedIndex holds the skill number in the left (0) and right (1) slot, with -1 for an
 * empty slot. Skill numbers come from the button object names. Init loads the saved slots on each
 * enable. CheckSkill shows a skill's details and, if that skill is not already equipped, puts it
 * in the first empty slot and saves it through CharacterItem. LockSkill handles the lock buttons,
 * BuySkill and UpgradeSkill open the shared popup manager, and RemoveSkill empties a slot.
 */
using UnityEngine;

public class SkillInfomanager : MonoBehaviour
{
    public tk2dUIItem[] btn_Skill;
    public tk2dUIItem[] btn_Lock;

    public GameObject[] go_SkillStats;

    public tk2dSpriteAnimator anim_InfoSkill;
    public tk2dTextMesh txt_Info;
    public tk2dTextMesh txt_Price;
    public tk2dTextMesh txt_Unlock;

    public tk2dUIItem[] btn_Cancle;
    public tk2dSpriteAnimator[] anim_Skill;

    public tk2dUIItem btn_Buy;
    public tk2dUIItem btn_Upgrade;
    public GameObject[] go_Button;
    /// <summary>
    /// Number of waves that must be cleared to unlock each skill, indexed by skill number.
    /// </summary>
    public int[] iUnLockLevel;

    /// <summary>
    /// Skill number held by each slot, with -1 meaning empty.
    /// </summary>
    private int[] selectedIndex = new int[2] {-1,-1};

    /// <summary>
    /// Group numbers as set below: 3 means still locked, 0 means unlocked but not yet bought, 1
    /// means it can be upgraded and 2 means max level.
    /// </summary>
    public int Index
    {
        get { return _index; }
        set
        {
            SetButtonState(value);
        }
    }
    private int _index = 0;

    private void SetButtonState(int val)
    {
        for (int i = 0; i < go_Button.Length; i++)
        {
            go_Button[i].SetActive(false);
        }
        go_Button[val].SetActive(true);

        _index = val;
    }

    void Init()
    {
        // The saved slot values are decoded here, and -1 marks an empty slot.
        selectedIndex[0] = int.Parse(TextMeshExtension.Descryption(CharacterItem.GetSkillLeft()));
        selectedIndex[1] = int.Parse(TextMeshExtension.Descryption(CharacterItem.GetSkillRight()));
        // An empty left slot falls back to skill 0 in memory only, without saving it, so
        // SelectSkill(0) always has a valid button index.
        if (selectedIndex[0] == -1)
        {
            selectedIndex[0] = 0;
        }
        SelectSkill(0);
        if (selectedIndex[1] == -1)
        {
            DeSelectSkill(1);
        }
        else
        {
            SelectSkill(1);
        }
        // Opens the details for the left slot's skill. Because that skill already sits in a slot,
        // CheckAnotherSkill returns false and nothing new gets equipped.
        CheckSkill(btn_Skill[selectedIndex[0]]);
    }

    void SelectSkill(int index)
    {
        anim_Skill[index].gameObject.SetActive(true);
        // The slot animator plays the clip named after the skill number, for example "3". A white
        // tint on the skill button marks it as equipped, and gray marks it as removed.
        anim_Skill[index].Play(selectedIndex[index].ToString());
        btn_Skill[selectedIndex[index]].GetComponent<tk2dSprite>().color = Color.white;
    }

    void DeSelectSkill(int index)
    {
        anim_Skill[index].gameObject.SetActive(false);
        // This guard is needed because -1 is not a valid btn_Skill index.
        if (selectedIndex[index] != -1)
        {
            btn_Skill[selectedIndex[index]].GetComponent<tk2dSprite>().color = Color.gray;
        }
    }

    void OnEnable()
    {
        // btn_Skill and btn_Lock are walked with the same index, so btn_Lock needs at least as
        // many entries as btn_Skill.
        for (int i = 0; i < btn_Skill.Length; i++)
        {
            btn_Skill[i].OnClickUIItem += CheckSkill;
            btn_Lock[i].OnClickUIItem += LockSkill;
        }
        for (int i = 0; i < btn_Cancle.Length; i++)
        {
            btn_Cancle[i].OnClickUIItem += RemoveSkill;
        }
        btn_Buy.OnClick += BuySkill;
        btn_Upgrade.OnClick += UpgradeSkill;

        // Init runs only after the handlers are attached, so its call to CheckSkill sees the full
        // setup.
        Init();
    }

    void OnDisable()
    {
        for (int i = 0; i < btn_Skill.Length; i++)
        {
            btn_Skill[i].OnClickUIItem -= CheckSkill;
            btn_Lock[i].OnClickUIItem -= LockSkill;
        }
        for (int i = 0; i < btn_Cancle.Length; i++)
        {
            btn_Cancle[i].OnClickUIItem -= RemoveSkill;
        }
        btn_Buy.OnClick -= BuySkill;
        btn_Upgrade.OnClick -= UpgradeSkill;
    }

    private SkillStats currentSkill;
    void CheckSkill(tk2dUIItem source)
    {
        for (int i = 0; i < go_SkillStats.Length; i++)
        {
            go_SkillStats[i].SetActive(false);
        }

        // Here SkillStats is read from the clicked button itself, while LockSkill reads it from
        // the parent of the lock button.
        currentSkill = source.GetComponent<SkillStats>();

        anim_InfoSkill.Play(source.name);

        // Skills "6" and "8" show fixed text here instead of their strInfo.
        if (source.name == "6")
        {
            TextMeshExtension.SetText(txt_Info, "Immortal\nBecome invincible\nfor a short time");
        }
        else if (source.name == "8")
        {
            TextMeshExtension.SetText(txt_Info, "Amored car\nDefeat enemies\nuntil the car's\ndurability runs out ");
        }
        else
        {
            TextMeshExtension.SetText(txt_Info, currentSkill.strInfo);
        }

        // The decoded level is compared as a string with MaxLevel minus one. For example, MaxLevel
        // 5 gives "4", so a stored level of 4 counts as max and the price is cleared.
        if (TextMeshExtension.Descryption(SkillDataStats.GetSkillLevel(currentSkill.type)) == (SkillDataStats.MaxLevel[int.Parse(source.name)] - 1).ToString())
        {
            Index = 2;
            TextMeshExtension.SetText(txt_Price, string.Empty);
        }
        else
        {
            Index = 1;
            TextMeshExtension.SetText(txt_Price, TextMeshExtension.Descryption(currentSkill.nextData.price));
        }

        int currentindex = int.Parse(source.name);
        // Only a skill that is in neither slot gets equipped, into the first slot holding -1. If
        // both slots are full, nothing changes. For example, slots {2,-1} and a click on "5" give
        // {2,5}, and the encoded "5" is saved as the right equip.
        if (CheckAnotherSkill(currentindex))
        {
            for (int i = 0; i < selectedIndex.Length; i++)
            {
                if (selectedIndex[i] == -1)
                {
                    selectedIndex[i] = currentindex;
                    SelectSkill(i);

                    if (i == 0)
                    {
                        CharacterItem.SetSkillLeftEquip(
                            TextMeshExtension.Encryption(currentindex.ToString()));
                    }
                    else
                    {
                        CharacterItem.SetSkillRightEquip(
                            TextMeshExtension.Encryption(currentindex.ToString()));
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false as soon as any slot already holds this skill number.
    /// </summary>
    bool CheckAnotherSkill(int index)
    {
        for (int i = 0; i < selectedIndex.Length; i++)
        {
            if (selectedIndex[i] == index)
            {
                return false;
            }
        }
        return true;
    }

    private void LockSkill(tk2dUIItem source)
    {
        for (int i = 0; i < go_SkillStats.Length; i++)
        {
            go_SkillStats[i].SetActive(false);
        }

        currentSkill = source.transform.parent.GetComponent<SkillStats>();

        if (source.name == "6")
        {
            TextMeshExtension.SetText(txt_Info, "Immortal\nBecome invincible\nfor a short time");
        }
        else if (source.name == "8")
        {
            TextMeshExtension.SetText(txt_Info, "Amored car\nDefeat enemies\nuntil the car's\ndurability runs out ");
        }
        else
        {
            TextMeshExtension.SetText(txt_Info, currentSkill.strInfo);
        }

        anim_InfoSkill.Play(source.name);
        // Compares the decoded current stage with the unlock wave for this skill. For example,
        // stage 7 against iUnLockLevel 10 shows "Need Clear 10 Wave" with no price.
        if (int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) < iUnLockLevel[int.Parse(source.name)])
        {
            Index = 3;
            TextMeshExtension.SetText(txt_Unlock, "Need Clear " + iUnLockLevel[int.Parse(source.name)] + " Wave");
            TextMeshExtension.SetText(txt_Price, string.Empty);
        }
        else
        {
            Index = 0;
            TextMeshExtension.SetText(txt_Price, TextMeshExtension.Descryption(currentSkill.nextData.price));
        }
    }

    void BuySkill()
    {
        // The popup type is ePopupType.SKILL_0 offset by the skill number, so skill 3 maps to
        // SKILL_0 + 3. Passing true opens the buy form, and UpgradeSkill passes false.
        MonoSingleton<SHOP_MainPopupManager>.inst.PopupSkillSetting((ePopupType)(int.Parse(currentSkill.name) + (int)ePopupType.SKILL_0), true, currentSkill, BaughtSkill);
    }

    /// <summary>
    /// Runs once the popup has raised the stored level, so the price and button group match the
    /// new level.
    /// </summary>
    void BaughtSkill()
    {
        currentSkill.RefreshStats();
        CheckSkill(btn_Skill[int.Parse(currentSkill.name)]);
    }

    void UpgradeSkill()
    {
        MonoSingleton<SHOP_MainPopupManager>.inst.PopupSkillSetting((ePopupType)(int.Parse(currentSkill.name) + (int)ePopupType.SKILL_0), false, currentSkill, UpgradedSkill);
    }

    /// <summary>
    /// Does the same work as BaughtSkill once an upgrade completes: it reloads the stats and then
    /// redraws the details for the same skill button.
    /// </summary>
    void UpgradedSkill()
    {
        currentSkill.RefreshStats();
        CheckSkill(btn_Skill[int.Parse(currentSkill.name)]);
    }

    void RemoveSkill(tk2dUIItem source)
    {
        // Cancel buttons are named by slot number: "0" for the left slot and "1" for the right.
        int slot = int.Parse(source.name);
        if (selectedIndex[slot] == -1)
            return;

        DeSelectSkill(slot);
        selectedIndex[slot] = -1;

        if (slot == 0)
        {
            // Saves the encoded "-1" so the next Init loads this slot as empty.
            CharacterItem.SetSkillLeftEquip(TextMeshExtension.Encryption("-1"));
        }
        else
        {
            CharacterItem.SetSkillRightEquip(TextMeshExtension.Encryption("-1"));
        }
    }




}
