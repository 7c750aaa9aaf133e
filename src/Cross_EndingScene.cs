/*
 * Shows the ending: Start picks the Korean or English logo based on the localized "Language"
 * value, sets its alpha to 0, and starts EndingScene by name. Skip stops that coroutine by the
 * same name and loads "WORLD".
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class Cross_EndingScene : MonoBehaviour {
	public TweenPosition tp_Label;
	public UIEventListener btn_Skip;
	public SkeletonAnimation sa_LOGO_Ko;
	public SkeletonAnimation sa_LOGO_En;
	public SkeletonAnimation sa_LOGO;
	public UILabel[] Label_Comingsoon;
	// Use this for initialization
	void Start () {
		if (Localization.Get ("Language", true) == "Korean") {
			sa_LOGO = sa_LOGO_Ko;
		} else {
			sa_LOGO = sa_LOGO_En;
		}
		sa_LOGO.gameObject.SetActive (true);
		sa_LOGO.skeleton.a = 0;
		btn_Skip.onClick = EndingSkip;
		StartCoroutine ("EndingScene");
	}

	void EndingSkip(GameObject go)
	{
		StopCoroutine ("EndingScene");
		MonoSingleton<GameDataManager>.inst.Go_Scene ("WORLD", false);
	}

	/// <summary>
	/// Starts the label tween, waits 7 s, and fades the logo in over 20 steps at alpha i/19 (0 to
	/// 1) 0.04 s apart. The labels fade the same way with their RGB kept, then a 5 s wait leads to
	/// "WORLD", about 13.6 s in total.
	/// </summary>
	IEnumerator EndingScene()
	{
		tp_Label.PlayForward ();
		yield return new WaitForSeconds (7F);
		for (int i = 0; i < 20; i++) {
			sa_LOGO.skeleton.a = i / 19.0F;
			yield return new WaitForSeconds (0.04F);
		}
		for (int i = 0; i < 20; i++) {
			for(int j = 0; j < Label_Comingsoon.Length; j++){
				Label_Comingsoon [j].color = new Color (Label_Comingsoon [j].color.r, Label_Comingsoon [j].color.g, Label_Comingsoon [j].color.b, i / 19.0F);
			}
			yield return new WaitForSeconds (0.04F);
		}

		yield return new WaitForSeconds (5F);
		MonoSingleton<GameDataManager>.inst.Go_Scene ("WORLD", false);
	}
}
