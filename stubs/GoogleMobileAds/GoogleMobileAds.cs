// Stand-in for the Google Mobile Ads plug-in: requests build, LoadAd raises OnAdLoaded, Show raises opening
// then closed without showing anything; a rewarded video never rewards.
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
		public static void Initialize(string appId) { }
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

		/// <summary>
		/// OnAdLoaded is raised before LoadAd returns and no network is used, whereas the real
		/// plug-in loads asynchronously and may raise OnAdFailedToLoad later.
		/// </summary>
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
		/// <summary>
		/// Ignores the unit id, size and position and draws nothing, unlike the real BannerView,
		/// which shows a banner there.
		/// </summary>
		public BannerView(string adUnitId, AdSize adSize, int x, int y) { }
		public void LoadAd(AdRequest request) { Load(request); }
		public void Hide() { }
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
#pragma warning disable CS0067 // nothing is watched here, so nothing is rewarded
		public event EventHandler<Reward> OnAdRewarded;
#pragma warning restore CS0067

		public void LoadAd(AdRequest request, string adUnitId) { Load(request); }

		public void Show()
		{
			if (!Open()) return;
			if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
			Close();
		}
	}
}
