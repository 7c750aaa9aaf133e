/*
 * Shows a bag-purchase icon only while PlayerPrefs "lifeMax" is still its default of 5; otherwise
 * Start hides it. A click registers BuyBagEvent for the back button and opens GameDataManager's
 * BagPopup. BuyBagEvent runs on a back press or on any HeartData value change while the icon is
 * enabled, and it unregisters itself and hides the icon.
 */
using UnityEngine;

public class Cross_BagIcon : MonoBehaviour {
	public UIEventListener BuyBag;

	void OnEnable()
	{
		HeartData.OnValueChangeDelegate += BuyBagEvent;
	}

	void OnDisable()
	{
		HeartData.OnValueChangeDelegate -= BuyBagEvent;
	}

	void Start()
	{
		if (PlayerPrefs.GetInt ("lifeMax", 5) != 5) {
			gameObject.SetActive (false);
		} else {
			BuyBag.onClick = BuyBagPopupShow;
		}
	}
	void BuyBagPopupShow(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (BuyBagEvent);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		MonoSingleton<GameDataManager>.inst.BagPopup.gameObject.SetActive (true);
	}

	void BuyBagEvent()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (BuyBagEvent);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		gameObject.SetActive (false);
	}
}
