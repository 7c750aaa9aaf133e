using UnityEngine;

public class ResetPopup : MonoBehaviour {

    public tk2dUIItem btn_YES;
    public tk2dUIItem btn_NO;
	/// <summary>
	/// Handlers are added every time the popup is enabled and removed when it closes.
	/// </summary>
	void OnEnable () {
        btn_YES.OnClick += ResetData;
        btn_NO.OnClick += ClosePopup;
	}

	void OnDisable () {
        btn_YES.OnClick -= ResetData;
        btn_NO.OnClick -= ClosePopup;
	}

    void ResetData()
    {
        // Clears every saved preference, including speed, auto and tutorial flags.
        PlayerPrefs.DeleteAll();
        gameObject.SetActive(false);
    }

    void ClosePopup()
    {
        gameObject.SetActive(false);
    }
}
