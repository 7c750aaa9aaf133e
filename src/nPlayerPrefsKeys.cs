/// <summary>
/// The member names (ToString) are used as PlayerPrefs keys.
/// </summary>
public enum nPlayerPrefsKeys
{
    nDieHeartCount,
    PopupWaveDie,
    nMaxDieCount,
}
