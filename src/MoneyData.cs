/*
 * Keeps the gold amount as encrypted text in PlayerPrefs, defaulting to 0. Each change is saved
 * through GameDataManager and reported to an optional listener.
 */
using UnityEngine;

public static class MoneyData
{
    public delegate void OnValueChange(string mValue);
    public static OnValueChange OnValueChangeDelegate;

    public static void SetValue(string mValue)
    {
        // Adds the delta with no lower bound: from 100, SetValue("-130") stores -30.
        string uValue = (int.Parse(mValue) + int.Parse(GetValue())).ToString();

        PlayerPrefs.SetString("aBzz0PC/C7eKM5PHPV1/yg==", TextMeshExtension.Encryption(uValue));

        MonoSingleton<GameDataManager>.inst.Save_Gold_Info();

        if (OnValueChangeDelegate != null)
        {
            OnValueChangeDelegate(GetValue());
        }
    }

	public static string GetValue()
	{
		return TextMeshExtension.Descryption(PlayerPrefs.GetString("aBzz0PC/C7eKM5PHPV1/yg==", TextMeshExtension.Encryption("0")));
    }


}
