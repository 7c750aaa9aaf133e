using System;
using UnityEngine;

/// <summary>
/// Counts of the nine skill items, plain ints in PlayerPrefs "ItemType0".."ItemType8". An item
/// fires its equipped skill during the cooldown (SkillManager), so ItemType n belongs to skill n.
/// </summary>
public static class Cross_ItemManager
{
    public enum ItemType
    {
        SKILL_0 = 0,
        SKILL_1,
        SKILL_2,
        SKILL_3,
        SKILL_4,
        SKILL_5,
        SKILL_6,
        SKILL_7,
        SKILL_8,
    }

    /// <summary>
    /// Stores 0 for every item not stored yet, so all nine counts exist.
    /// </summary>
    public static void InitItem()
    {
        for (int i = 0; i <= (int)ItemType.SKILL_8; i++)
        {
            PlayerPrefs.SetInt("ItemType" + i, PlayerPrefs.GetInt("ItemType" + i, 0));
        }
        PlayerPrefs.Save();
    }

    public static int CheckItem(ItemType type)
    {
        return PlayerPrefs.GetInt("ItemType" + (int)type, 0);
    }

    /// <summary>
    /// Spends one item; a count of 0 stays 0.
    /// </summary>
    public static void UseItem(ItemType type)
    {
        SetItem(type, Math.Max(0, CheckItem(type) - 1));
    }

    public static void GetItem(ItemType type, int count)
    {
        SetItem(type, CheckItem(type) + count);
    }

    static void SetItem(ItemType type, int count)
    {
        PlayerPrefs.SetInt("ItemType" + (int)type, count);
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Skill_Item_Info();
    }
}
