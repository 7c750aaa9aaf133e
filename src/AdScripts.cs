/*
 * Hides its own object, either after opening url with Application.OpenURL or on exit alone.
 */
using UnityEngine;

public class AdScripts : MonoBehaviour {

    public string url;

    void OnLinkApp()
    {
        this.gameObject.SetActive(false);
        Application.OpenURL(url);
    }
    void OnExit()
    {
        this.gameObject.SetActive(false);
    }
}
