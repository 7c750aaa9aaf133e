/*
 * Runs a review-request popup. The close button, the device back button, the review button and a
 * once-per-day dismiss button each hide it, and all of them remove the back-button handler added
 * on enable. Closing saves popupstate 3; the review button saves review 1 and opens the store
 * page.
 */
using UnityEngine;
using System;

public class Review_Popup : MonoBehaviour 
{
	public UIEventListener CloseButton;
	public UIEventListener ReviewButton;
    public UIEventListener DailyCheckButton;
	
	void Start()
	{
		CloseButton.onClick = ReviewPopupClose;
		ReviewButton.onClick = Go_Review;
        DailyCheckButton.onClick = DailyCheckClose;
    }

    void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackReviewPopupClose);
    }

	void ReviewPopupClose(GameObject go)
	{
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackReviewPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		PlayerPrefs.SetInt ("popupstate", 3);
		gameObject.SetActive (false);
	}

    void BackReviewPopupClose()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackReviewPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        PlayerPrefs.SetInt("popupstate", 3);
        gameObject.SetActive(false);
    }

    void Go_Review(GameObject go)
	{
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackReviewPopupClose);
        PlayerPrefs.SetInt ("review", 1);
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.crossroad");
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive (false);
    }

    void DailyCheckClose(GameObject go)
    {
        // When nothing has been saved, the fallback value is a past date, so the first press
        // stores tomorrow's date; after that, a new date is saved only once the saved day has
        // passed.
        DateTime Time = Convert.ToDateTime(PlayerPrefs.GetString("reviewdaily", "2018-01-01"));

        DateTime NowTime = DateTime.UtcNow;

        DateTime newTime = NowTime;

        newTime = newTime.AddDays(1);

        if (NowTime > Time)
        {
            PlayerPrefs.SetString("reviewdaily", newTime.ToShortDateString());
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        // Reuses the close path, so popupstate 3 is also saved and a second click sound plays.
        ReviewPopupClose(null);
    }
}
