// Stand-in for the Google Mobile Ads plug-in: requests build, LoadAd raises OnAdLoaded, Show raises opening
// then closed without showing anything; a rewarded video's OnAdRewarded fires only through GrantReward.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize MediumRectangle = new AdSize(300, 250);
		public int Width { get; }
		public int Height { get; }
		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public static class MobileAds
	{
		internal static string AppId;
		public static void Initialize(string appId) { AppId = appId; }
	}

	/// <summary>What the three ad kinds share: loading, showing and their events.</summary>
	public abstract class AdBase
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable CS0067 // the stand-in never leaves the application
		public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

		protected bool loaded;

		public bool IsLoaded() { return loaded; }

		protected void Load(AdRequest request)
		{
			if (request == null)
			{
				if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "no request" });
				return;
			}
			loaded = true;
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		protected bool Open()
		{
			if (!loaded) return false;
			loaded = false;
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			return true;
		}

		protected void Close() { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); }

		public void Destroy() { loaded = false; }
	}

	public class BannerView : AdBase
	{
		bool visible;
		public BannerView(string adUnitId, AdSize adSize, int x, int y) { }
		public void LoadAd(AdRequest request) { Load(request); visible = loaded; }
		public void Hide() { visible = false; }
	}

	public class InterstitialAd : AdBase
	{
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { Load(request); }
		public void Show() { if (Open()) Close(); }
	}

	public class RewardBasedVideoAd : AdBase
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId) { Load(request); }

		public void Show()
		{
			if (!Open()) return;
			if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
			Close();
		}

		/// <summary>Host / test hook: the viewer earned the reward.</summary>
		public void GrantReward(string type, double amount)
		{
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = type, Amount = amount });
		}
	}
}
