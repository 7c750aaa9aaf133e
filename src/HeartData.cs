using System;
using UnityEngine;

/// <summary>
/// Hearts, spent to start a battle (1) or to revive (1 or 3), kept encrypted in PlayerPrefs. The
/// bag size is the plain int "lifeMax" (default 5): a new player starts with a full bag, and
/// buying a bag raises it. Every change is saved to the server and raises OnValueChangeDelegate.
/// </summary>
public static class HeartData
{
    public static Action OnValueChangeDelegate;

    public static int HeartNum()
    {
        return int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(TextMeshExtension.Encryption("Heart"),
            TextMeshExtension.Encryption(PlayerPrefs.GetInt("lifeMax", 5).ToString()))));
    }

    /// <summary>
    /// On the first start nothing is stored yet, so the full bag is stored.
    /// </summary>
    public static void HeartDataLoad()
    {
        if (PlayerPrefs.GetString(TextMeshExtension.Encryption("Heart"), string.Empty) == string.Empty)
        {
            SetHeart(HeartNum());
        }
    }

    public static void HeartMinus()
    {
        HeartMinus(1);
    }

    /// <summary>
    /// Never goes below 0.
    /// </summary>
    public static void HeartMinus(int count)
    {
        SetHeart(Math.Max(0, HeartNum() - count));
    }

    /// <summary>
    /// Rewards and packages may go past the bag size.
    /// </summary>
    public static void GetHeartUP(int count)
    {
        SetHeart(HeartNum() + count);
    }

    /// <summary>
    /// Raises the bag size by count and fills the hearts up to the new size.
    /// </summary>
    public static void BuyBagMaxLife(int count)
    {
        int max = PlayerPrefs.GetInt("lifeMax", 5) + count;
        PlayerPrefs.SetInt("lifeMax", max);
        SetHeart(Math.Max(max, HeartNum()));
    }

    static void SetHeart(int count)
    {
        PlayerPrefs.SetString(TextMeshExtension.Encryption("Heart"), TextMeshExtension.Encryption(count.ToString()));
        PlayerPrefs.Save();

        MonoSingleton<GameDataManager>.inst.Save_Heart_Info();

        if (OnValueChangeDelegate != null)
        {
            OnValueChangeDelegate();
        }
    }
}
