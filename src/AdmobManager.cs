/*
 * Wraps the Google Mobile Ads plugin for an interstitial, a medium-rectangle banner and a rewarded
 * video, as a MonoSingleton kept alive across scene loads. Admob_Connect starts a coroutine that
 * waits for network reachability, then initializes the SDK, loads the first interstitial, and
 * attaches and loads the rewarded video. AdmobOn shows the interstitial when it is loaded and
 * allowed by PlayerPrefs and GameDataManager; the interstitial's close handler destroys and
 * reloads it. RequestBanner builds, loads and hides a banner, retrying whenever a load fails. Most
 * of the other event handlers only write log lines.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdmobManager : MonoSingleton<AdmobManager> {
    protected InterstitialAd interstitial;
	private RewardBasedVideoAd rewardBasedVideo;
	

    /// <summary>
    /// True from the moment AdmobOn calls Show until the interstitial's closed handler runs.
    /// </summary>
    public bool bInterstitial = false;
    /// <summary>
    /// Set once setup has run, which ends the retry loop; a later Admob_Connect call starts a
    /// coroutine that exits at once.
    /// </summary>
    public bool isConnectCheck = false;
	
    private BannerView bannerView;

    /// <summary>
    /// False while a banner request is pending; only the banner's loaded handler sets it true.
    /// </summary>
    public bool bBannerLoad = false;

    
    /// <summary>
    /// Passed to MobileAds.Initialize in the connect coroutine.
    /// </summary>
    protected string InterstitialID= "YOUR_ADMOB_APP_ID";

    void Awake()
    {
        // Keeps this object, with its loaded ads and handlers, across scene loads, so later scenes
        // reuse the connection made once.
        DontDestroyOnLoad(this);
    }

    public void Admob_Connect()
    {
        // The coroutine is started by name, so the method must keep the name ADMOB_ConnectSetting.
        StartCoroutine("ADMOB_ConnectSetting");
    }

    /// <summary>
    /// Checks reachability, and if the device is offline waits 7 seconds and checks again. For
    /// example, with a connection that appears 20 s after launch, setup runs on the fourth check,
    /// about 21 s in.
    /// </summary>
    IEnumerator ADMOB_ConnectSetting()
    {
        while(isConnectCheck == false)
        {
            if( Application.internetReachability != NetworkReachability.NotReachable ) {
                MobileAds.Initialize(InterstitialID);
                ResetAD();

				// The handlers are attached only here, and the loop exits right after, so this
				// coroutine attaches each of them once.
				this.rewardBasedVideo = RewardBasedVideoAd.Instance;
				this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
				this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
				this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
				this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
				this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
				this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
				this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
				
				this.RequestRewardBasedVideo();
				
                isConnectCheck = true;
                yield break;
            }
            yield return new WaitForSeconds(7);
        }
    }

    /// <summary>
    /// Each online call makes a new InterstitialAd with fresh handlers and starts loading it.
    /// Offline, nothing happens and interstitial keeps its previous value, which is null before the
    /// first online call.
    /// </summary>
    public void ResetAD()
    {
        if( Application.internetReachability != NetworkReachability.NotReachable ) {
            string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

            interstitial = new InterstitialAd(adUnitId);
            interstitial.OnAdLoaded += HandleOnInterstitialAdLoaded;
            interstitial.OnAdFailedToLoad += HandleOnInterstitialAdFailedToLoad;
            interstitial.OnAdOpening += HandleOnInterstitialAdOpened;
            interstitial.OnAdClosed += HandleOnInterstitialAdClosed;
            interstitial.OnAdLeavingApplication += HandleOnInterstitialAdLeavingApplication;

            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        }
    }

    public void HandleOnInterstitialAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleOnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleOnInterstitialAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleOnInterstitialAdClosed(object sender, System.EventArgs args)
    {   
        print("HandleAdClosed event received");
        // The flag is cleared, then the ad is destroyed and replaced in that order, so the next
        // AdmobOn finds a new ad loading instead of the one just shown.
        bInterstitial = false;
        interstitial.Destroy();
        ResetAD();
    }

    public void HandleOnInterstitialAdLeavingApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
    }

    public void AdmobOn()
    {
        // A stored noad value of 1 suppresses every interstitial.
        if(PlayerPrefs.GetInt("noad" , 0) == 1)
        {
            return;
        }

        // The skip flag is consumed: it blocks this one call and is cleared, so the next call can
        // show an ad.
        if(GameDataManager.inst.nointerstitial == true) {
            GameDataManager.inst.nointerstitial = false;
            return;
        }


        if( Application.internetReachability != NetworkReachability.NotReachable ) {
            // If the ad is not loaded yet, a new one is requested instead, and this call shows
            // nothing.
            if(interstitial.IsLoaded() == true){
                bInterstitial = true;
                interstitial.Show();

            }else{
                ResetAD();
            }
        } else {
            return;
        }
    }
	
	public bool isLoad()
	{
		return false;
	}
	
    void Interstitial_OnAdClosed(object sender, System.EventArgs e)
    {
        Debug.Log("Interstitial_OnAdCLosed");
        interstitial.Destroy();
        ResetAD();
    }

    /// <summary>
    /// Each online call discards any previous banner, clears bBannerLoad and starts a new load;
    /// offline, it does nothing.
    /// </summary>
    public void RequestBanner()
    {
        if( Application.internetReachability != NetworkReachability.NotReachable ) {
            string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
            
            if(bannerView != null)
                bannerView.Destroy();

            bBannerLoad = false;

            int h = Screen.height;
            int adh = AdSize.MediumRectangle.Height;
            
            // This is half the screen height minus the ad height, halved. With h 1920 and adh 250
            // it is (960 - 250) / 2 = 355, and the value is written to the log below.
            int posY = ((h/2) - (adh))/2;

            Debug.Log("Banner Size : " + AdSize.MediumRectangle.Width + " : " + AdSize.MediumRectangle.Height + " : " + h);
            Debug.Log("Banner position : " + posY);

            // The view is placed at the fixed coordinates 10, 55.
            bannerView = new BannerView(adUnitId, AdSize.MediumRectangle, 10 , 55);
            // Register for ad events.
            bannerView.OnAdLoaded += HandleOnAdLoaded;
            bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            bannerView.OnAdOpening += HandleOnAdOpened;
            bannerView.OnAdClosed += HandleOnAdClosed;
            bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

            // Load a banner ad.
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
            // The banner is hidden right after the load request, and again in the loaded handler,
            // so it stays out of sight once loaded.
            bannerView.Hide();
        }
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleOnAdLoaded");
        bBannerLoad = true;
        bannerView.Hide();
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
        Debug.Log("HandleOnAdFailedToLoad");
        // Retries at once, with no delay. Once the device is offline, RequestBanner does nothing,
        // so the chain of retries ends.
        RequestBanner();
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");

        Debug.Log("HandleOnAdOpened");
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
        Debug.Log("HandleOnAdClosed");
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
        Debug.Log("HandleOnAdLeavingApplication");
    }

    public void Banner_Show() {
        if(bBannerLoad == true) {
            if( Application.internetReachability != NetworkReachability.NotReachable ) {
            }
        } else {
            return;
        }
    }

    public void Banner_Hide() {
        if(bBannerLoad == true) {
            if( Application.internetReachability != NetworkReachability.NotReachable ) {
            }
        } else {
            return;
        }
    }

    public void Banner_Destoy()
    {
        // Cleared, so a later RequestBanner does not destroy it again.
        if(bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
    }

	/// <summary>
	/// Requests a rewarded video. It is called once during setup and again each time a video is
	/// closed, so the next one is already loading.
	/// </summary>
	private void RequestRewardBasedVideo()
	{
        string RewardbasedVideoID = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
		AdRequest request = new AdRequest.Builder().Build();
		this.rewardBasedVideo.LoadAd(request, RewardbasedVideoID);
	}
	
	public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");

        Debug.Log("HandleRewardBasedVideoLoaded");
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print(
			"HandleRewardBasedVideoFailedToLoad event received with message: "
				+ args.Message);
        Debug.Log("HandleRewardBasedVideoFailedToLoad");
	}

	public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        Debug.Log("HandleRewardBasedVideoOpened");
	}

	public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
        Debug.Log("HandleRewardBasedVideoStarted");
	}

	public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
	{
		RequestRewardBasedVideo();
        Debug.Log("HandleRewardBasedVideoClosed");
	}

	/// <summary>
	/// Only logs the reward type and amount; nothing is granted in this handler.
	/// </summary>
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		MonoBehaviour.print(
			"HandleRewardBasedVideoRewarded event received for "
				+ amount.ToString() + " " + type);
        Debug.Log("HandleRewardBasedVideoRewarded"
			+ amount.ToString() + " " + type);
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
        Debug.Log("HandleRewardBasedVideoLeftApplication");
	}

	public void ShowRewardBasedVideo()
	{
		// When no video is loaded, this only writes a log line and makes no new request; reloading
		// comes from setup and the closed handler.
		if (this.rewardBasedVideo.IsLoaded()) {
			this.rewardBasedVideo.Show();
        } else{
            Debug.Log("ShowRewardBasedVideo not load");
        }
	}
}
