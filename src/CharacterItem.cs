/*
 * Keeps the equipped gun, sword, left skill and right skill in PlayerPrefs under encrypted keys,
 * and returns an encrypted default when nothing was stored. Each setter writes its value and then
 * asks GameDataManager to save the matching weapon or skill info, so that save sees the new value.
 */
using UnityEngine;

public static class CharacterItem
{
    /// <summary>
    /// Compares the stored gun with GunName as an exact string match. The stored default is
    /// encrypted, so callers pass the name in that same form.
    /// </summary>
    public static bool CheckGunEquip(string GunName)
    {
        if (GetGunData() == GunName) return true;

        return false;
    }

    public static bool CheckSwordEquip(string SwordName)
    {
        if (GetSwordData() == SwordName) return true;
        return false;
    }

    public static void SetSkillLeftEquip(string skillType)
    {
        PlayerPrefs.SetString(TextMeshExtension.Encryption("equipleft"), skillType);
        MonoSingleton<GameDataManager>.inst.Save_Skill_Use_Info();
    }

    public static void SetSkillRightEquip(string skillType)
    {
        PlayerPrefs.SetString(TextMeshExtension.Encryption("equipright"), skillType);
        MonoSingleton<GameDataManager>.inst.Save_Skill_Use_Info();
    }

    /// <summary>
    /// With nothing stored, the left and right slots return different encrypted defaults, so a
    /// fresh player reads distinct values for the two slots.
    /// </summary>
    public static string GetSkillLeft()
    {
        return PlayerPrefs.GetString(TextMeshExtension.Encryption("equipleft"), TextMeshExtension.Encryption("0"));
    }

    public static string GetSkillRight()
    {
        return PlayerPrefs.GetString(TextMeshExtension.Encryption("equipright"), TextMeshExtension.Encryption("-1"));
    }

    public static void SetGunEquip(string GunName)
    {
        PlayerPrefs.SetString(TextMeshExtension.Encryption("gun"), GunName);
        MonoSingleton<GameDataManager>.inst.Save_Weapon_Use_Info();
    }

    public static void SetSwordEquip(string SwordName)
    {
        PlayerPrefs.SetString(TextMeshExtension.Encryption("sword"), SwordName);
        MonoSingleton<GameDataManager>.inst.Save_Weapon_Use_Info();
    }

    public static string GetGunData()
    {
        return PlayerPrefs.GetString(TextMeshExtension.Encryption("gun"), TextMeshExtension.Encryption("gun01"));
    }

    public static string GetSwordData()
    {
        return PlayerPrefs.GetString(TextMeshExtension.Encryption("sword"), TextMeshExtension.Encryption("sw01"));

    }
}
