// Stand-in for the Unity Ads wrapper: an ad is ready while online (GAME_ONLINE not "0"); showing it plays
// nothing and reports at once whether it ran to its end.
using System;
using UnityEngine;

namespace ADUtils
{
	public static class UnityAdsManager
	{
		public static bool IsReady() { return Application.internetReachability != NetworkReachability.NotReachable; }

		public static void ShowAd(Action<bool> onFinish)
		{
			bool finished = IsReady();
			if (onFinish != null) onFinish(finished);
		}
	}
}
