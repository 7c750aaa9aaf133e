using System;
using UnityEngine;

/// <summary>
/// Shop popups. PopupSkillSetting opens the skill popup (SkillUpgradePopup) for a SkillStats entry:
/// its icon, "Buy" or "Upgrade", the stat rows the entry shows, and current against next level;
/// paying raises the skill's level and refreshes the entry.
/// </summary>
public class SHOP_MainPopupManager : MonoSingleton<SHOP_MainPopupManager>
{
    public SkillUpgradePopup popup_Skill;
    public tk2dTextMesh txt_Title;
    /// <summary>
    /// Plays the clip named after the skill index, as SkillInfomanager.anim_InfoSkill does.
    /// </summary>
    public tk2dSpriteAnimator anim_Skill;

    /// <summary>
    /// isBuy: the buy button (level -1 to 0) rather than the upgrade button. A skill not bought
    /// yet has level 0's data as both current and next (SkillDataStats.GetSkillData maps -1 to 0).
    /// </summary>
    public void PopupSkillSetting(ePopupType type, bool isBuy, SkillStats skill, Action onRefresh)
    {
        TextMeshExtension.SetText(txt_Title, isBuy ? "Buy" : "Upgrade");
        anim_Skill.Play(((int)type - (int)ePopupType.SKILL_0).ToString());

        ShowRow(popup_Skill.txt_CurrentDamage, popup_Skill.txt_NextDamage, skill.Label_Atk != null || skill.Label_HP != null);
        ShowRow(popup_Skill.txt_CurrentHitCount, popup_Skill.txt_NextHitCount, skill.Label_Hitcount != null || skill.Label_EffectTime != null);
        ShowRow(popup_Skill.txt_CurrentCoolTime, popup_Skill.txt_NextCoolTime, skill.Label_Cooldown != null);

        popup_Skill.OnPopup(skill.currentData, skill.nextData, delegate
        {
            SkillDataStats.SetSkillLevel(skill.type);
            if (onRefresh != null)
            {
                onRefresh();
            }
        });
    }

    void ShowRow(tk2dTextMesh current, tk2dTextMesh next, bool isShow)
    {
        current.gameObject.SetActive(isShow);
        next.gameObject.SetActive(isShow);
    }
}
