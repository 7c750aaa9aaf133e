using System.Collections;
using UnityEngine;

/// <summary>
/// Title scene: starts the data load (GameDataManager.GameDataOn, which goes on to WORLD) and runs
/// the loading bar until GameDataManager calls StopLoadingBar when every table is loaded.
/// </summary>
public class Cross_TitleManager : MonoSingleton<Cross_TitleManager>
{
    public UIProgressBar pb_Loading;

    void Start()
    {
        pb_Loading.value = 0f;
        StartCoroutine("LoadingBar");

        MonoSingleton<GameDataManager>.inst.GameDataOn();
    }

    /// <summary>
    /// Closes a tenth of the remaining gap each 0.1 s, so the bar never fills by itself.
    /// </summary>
    IEnumerator LoadingBar()
    {
        while (true)
        {
            pb_Loading.value += (1f - pb_Loading.value) * Time.deltaTime;
            yield return null;
        }
    }

    public void StopLoadingBar()
    {
        StopCoroutine("LoadingBar");
        pb_Loading.value = 1f;
    }
}
