/*
 * A popup for buying the bag. When enabled, it listens for the back button and for HeartData value
 * changes, so any heart value change closes it. Buy sets nointerstitial and starts a purchase
 * through Prime31's GoogleIAB. Exit, back and value changes all go through PopupClose, which
 * removes the back handler and hides the popup.
 */
using UnityEngine;

public class Cross_BagPopup : MonoBehaviour {
	public UIEventListener Btn_Buy;
	public UIEventListener Btn_EXIT;

	void OnEnable()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (BuyEventClose);
		HeartData.OnValueChangeDelegate += BuyEventClose;
	}

	void OnDisable()
	{
		HeartData.OnValueChangeDelegate -= BuyEventClose;
	}

	// Use this for initialization
	void Start () {
		Btn_Buy.onClick = BuyBag;
		Btn_EXIT.onClick = PopupClose;
	}

	void BuyBag(GameObject go){
		MonoSingleton<GameDataManager>.inst.nointerstitial = true;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		Prime31.GoogleIAB.purchaseProduct ("com.zenlalix.crossroad.heart5");
	}


	void BuyEventClose()
	{
		PopupClose (null);
	}

	void PopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (BuyEventClose);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		gameObject.SetActive (false);
	}
}
