/*
 * Keeps a life count in PlayerPrefs as encrypted text, defaulting to 1, and reports each change to
 * an optional listener.
 */
using UnityEngine;

public static  class LifeData
{
    public delegate void OnValueChange(string mValue);
    public static OnValueChange OnValueChangeDelegate;

    public static void SetValue(string mValue)
    {
        // mValue is a delta, and the result is clamped at zero: from 1, SetValue("-3") gives -2,
        // so 0 is stored.
        string uValue = (int.Parse(mValue) + int.Parse(GetValue())).ToString();

        if (int.Parse(uValue) < 0) { uValue = "0"; }

        PlayerPrefs.SetString(TextMeshExtension.Encryption("Life"), TextMeshExtension.Encryption(uValue));

        if (OnValueChangeDelegate != null)
        {
            OnValueChangeDelegate(GetValue());
        }
    }

	public static string GetValue()
	{
		return TextMeshExtension.Descryption(PlayerPrefs.GetString(TextMeshExtension.Encryption("Life"), TextMeshExtension.Encryption("1")));
    }
}
