using System.Collections;
using UnityEngine;

/// <summary>
/// The loading panel (GameDataManager.pf_Loading). GameDataManager sets isBattleLoading, activates
/// the panel and calls Init; it starts the scene load once isLoading is set, and shows the load's
/// progress on the bar and the percent labels (one in each view).
/// </summary>
public class LoadingManager : MonoSingleton<LoadingManager>
{
    public UIProgressBar pb_loading;
    public UILabel Label_loadingPercent;
    public UILabel Label_loadingPercentB;

    /// <summary>
    /// go_Battle is shown for a battle load, go_Normal for any other scene.
    /// </summary>
    public GameObject go_Normal;
    public GameObject go_Battle;

    public bool isLoading;
    public bool isBattleLoading;

    public void Init()
    {
        isLoading = false;

        pb_loading.value = 0f;
        Label_loadingPercent.text = "0%";
        Label_loadingPercentB.text = "0%";

        go_Normal.SetActive(!isBattleLoading);
        go_Battle.SetActive(isBattleLoading);

        StartCoroutine("Ready");
    }

    /// <summary>
    /// The panel is drawn for one frame before the load may start.
    /// </summary>
    IEnumerator Ready()
    {
        yield return new WaitForEndOfFrame();
        isLoading = true;
    }

    public void LoadingOff()
    {
        isLoading = false;
        gameObject.SetActive(false);
    }
}
