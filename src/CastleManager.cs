using UnityEngine;

/// <summary>
/// The castle of the battle scene, drawn in the art of the wave's theme.
/// </summary>
public class CastleManager : MonoBehaviour
{
    /// <summary>
    /// One castle per theme art; the world map pairs its ten-wave themes, so each art covers 20 waves.
    /// </summary>
    public GameObject[] go_Castle;

    public void CastleSetting()
    {
        int nTheme = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) / 20;
        if (nTheme >= go_Castle.Length)
        {
            nTheme = go_Castle.Length - 1;
        }
        for (int i = 0; i < go_Castle.Length; i++)
        {
            go_Castle[i].SetActive(i == nTheme);
        }
    }
}
