/*
 * Keeps an item slot's display in sync on every OnGUI call. In the "_game" scene, a positive count
 * from Cross_ItemManager.CheckItem shows the number and the "Direct" child, and isCoolDown picks
 * the sprite and pulse tween. A zero count hides both. Other scenes update only the count.
 * CoolDownStart and CoolDownTimeEnd switch the same visuals at once and set isCoolDown, which
 * OnGUI keeps applying.
 */
using UnityEngine;

public class Cross_DirectItemCheck: MonoBehaviour
{
	public UISprite ClipSprite;
	public Cross_ItemManager.ItemType itemType;

	public UILabel Label_ItemCount;

	public bool isCoolDown = false;
	public UIEventListener Btn_Shop;
    
    /// <summary>
    /// OnGUI can run several times per frame, so the state is reapplied often; the TweenScale on
    /// the label's parent must exist.
    /// </summary>
    void OnGUI()
    {
        
		if (Application.loadedLevelName == "_game") {
			if (Cross_ItemManager.CheckItem (itemType) > 0) {
				if (isCoolDown) {
					ClipSprite.spriteName = "ingame_direct_skill_bg_guage";
					Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = true;
				} else {
					ClipSprite.spriteName = "ingame_skill_bg_guage";
					Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = false;
				}
				Label_ItemCount.text = Cross_ItemManager.CheckItem (itemType).ToString ();
				transform.Find ("Direct").gameObject.SetActive (true);
			} else {
				ClipSprite.spriteName = "ingame_skill_bg_guage";
				Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = false;
				Label_ItemCount.text = string.Empty;
				transform.Find ("Direct").gameObject.SetActive (false);
			}
		} else {
			Label_ItemCount.text = Cross_ItemManager.CheckItem (itemType).ToString ();
		}
    }

	void Start()
	{
		// Btn_Shop is optional; when it is assigned, it opens the skill tab of the shop.
		if (Btn_Shop != null) {
			Btn_Shop.onClick = BuyShop;
		}
	}

	public void CoolDownStart()
	{
		ClipSprite.spriteName = "ingame_direct_skill_bg_guage";
		Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = true;
		isCoolDown = true;
	}

	public void CoolDownTimeEnd()
	{
		ClipSprite.spriteName = "ingame_skill_bg_guage";
		Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = false;
		isCoolDown = false;
	}

	public void BuyShop(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow (Cross_AllShopManager.ShopType.Skill);
	}
}
