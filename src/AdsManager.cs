using System;
using Facebook.Unity;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Scene-persistent singleton that loads and shows interstitial, banner and rewarded ads from the
/// platform IDs in AdsData.
/// </summary>
public class AdsManager : MonoBehaviour {
    public static AdsManager instance;
    [SerializeField]
    private AdsData AdsData;
    public bool DebugTestSuit;
    private AdsData.PlatformSpecific credentials;
    private InterstitialAd interstitial;
    private BannerView bannerView;
    private RewardedAd rewardedAd;

    bool showTest;
    private void Awake()
    {
        
        // A second copy removes only this component, so the first instance keeps serving ads
        // across scene loads.
        if (instance != null)
        {
            Destroy(this);
            return;
        }
        
        // Credentials must be set before Start, since every Request method reads them.
        credentials = AdsData.GetPlatformCredentials();
        instance = this;
        DontDestroyOnLoad(this);
        
    }

    public void OpenTestSuit() {
        GoogleMobileAdsMediationTestSuite.Api.MediationTestSuite.Show();
    }

    // Use this for initialization
    private void Start()
    {
        // Requests are issued right after Initialize without waiting for its callback.
        MobileAds.Initialize(OnMobileAdsInitialized);

        RequestInterstitial();
        RequestRewarded();
    }

    // Update is called once per frame
    void Update () {
        // The button only raises a flag and the suite opens here on the next frame, so one press
        // opens it once.
        if (showTest) {
            showTest = false;
          OpenTestSuit();
        }
    }

    bool bannerRequested;

    private void OnGUI() {
        if (!DebugTestSuit) {
            return;
        }

        // Fixed pixel rect, not scaled to the screen size.
        var windowSize = new Rect(300, 600, 400, 200);
        if (GUI.Button(windowSize, "Open Test Suit") && !showTest) {
            showTest = true;
        }
    }

    private void OnMobileAdsInitialized(InitializationStatus initializationStatus)
    {
        Debug.Log("OnMobileAdsInitialized:" + initializationStatus);
    }

    #region Interstitial ADs

    

    /// <summary>
    /// Builds a fresh InterstitialAd each time, destroying the one before; after a close the next
    /// one is requested, so one is usually loading or ready.
    /// </summary>
    public void RequestInterstitial()
    {
        string adUnitId = credentials.InterstialID;

        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += InterstialLoaded;

        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += InterstialFailedToLoad;

        // Called when an ad is shown.
        this.interstitial.OnAdOpening += InterstialOpened;

        // Called when the ad is closed.
        this.interstitial.OnAdClosed += InterstialClosed;

        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += InterstialLeavingApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    public void InterstialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void InterstialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void InterstialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
        // Mutes game audio while the ad is on screen; InterstialClosed sets it back to 1.
        AudioListener.volume = 0;
    }

    public void InterstialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
        // Requests the next interstitial so a later show call finds one loaded.
        RequestInterstitial();
        AudioListener.volume = 1;
    }

    public void InterstialLeavingApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeavingApplication event received");
    }

    /// <summary>
    /// False when no manager exists or the current interstitial has not finished loading.
    /// </summary>
    public static bool IsInterstialAvailable()
    {
        if (instance == null)
        {
            return false;
        }
        else
        {

            if (instance.interstitial.IsLoaded())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// With t of 0 it shows at once if loaded; any other t waits t seconds first, then shows only
    /// if loaded by then.
    /// </summary>
    public static void ShowInterstial(float t=0f)
    {
        Debug.Log("show interstial");
        if (instance == null)
        {
            return;
        }

        if (t == 0f)
        {
            if (instance.interstitial.IsLoaded())
            {
                instance.interstitial.Show();
            }
        }
        else
        {
            if (instance != null)
            {
                instance.showaftedelay(t);
            }
        }
    }


    public void showaftedelay(float t)
    {
        Debug.Log("show delay2");
        StartCoroutine(showafter(t));
    }

    System.Collections.IEnumerator showafter(float t)
    {
        yield return new WaitForSeconds(t);
        Debug.Log("show delay3");
        // Checked again after the delay, because the ad may not have been ready when the delay
        // started.
        if (instance.interstitial.IsLoaded())
        {
            instance.interstitial.Show();
        }
    }

    #endregion

    #region Banner ADs

    /// <summary>
    /// bannerRequested lets only the first call create a banner; later calls return at once.
    /// </summary>
    public void RequestBanner()
    {
        if (bannerRequested)
        {
            return;
        }
        bannerRequested = true;
        string adUnitId = credentials.BannerID;

        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);

        // Called when an ad request has successfully loaded.
        this.bannerView.OnAdLoaded += BannerLoaded;

        // Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += BannerFailedToLoad;

        // Called when an ad is shown.
        this.bannerView.OnAdOpening += BannerOpened;

        // Called when the ad is closed.
        this.bannerView.OnAdClosed += BannerClosed;

        // Called when the ad click caused the user to leave the application.
        this.bannerView.OnAdLeavingApplication += BannerLeavingApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }

    public void BannerLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
        // The banner appears only once it has loaded.
        this.bannerView.Show();
    }

    public void BannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void BannerOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void BannerClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void BannerLeavingApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeavingApplication event received");
    }

    public static void requestAndShowBanner()
    {
        if (instance == null)
        {
            return;
        }
        instance.RequestBanner();
    }
    #endregion

    #region Rewarded AD
    
    /// <summary>
    /// Replaces the previous RewardedAd; it is requested again after every close or failed show.
    /// </summary>
    public void RequestRewarded()
    {
        string adUnitId = credentials.RewardedID;
        rewardedAd = new RewardedAd(adUnitId);
        // Called when an ad request has successfully loaded.
        this.rewardedAd.OnAdLoaded += RewardedAdLoaded;
        
        // Called when an ad request failed to load.
        this.rewardedAd.OnAdFailedToLoad += RewardedAdFailedToLoad;
        
        // Called when an ad is shown.
        this.rewardedAd.OnAdOpening += RewardedAdOpening;
        
        // Called when an ad request failed to show.
        this.rewardedAd.OnAdFailedToShow += RewardedAdFailedToShow;
        
        // Called when the user should be rewarded for interacting with the ad.
        this.rewardedAd.OnUserEarnedReward += UserEarnedReward;
        
        // Called when the ad is closed.
        this.rewardedAd.OnAdClosed += RewardedAdClosed;
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded ad with the request.
        this.rewardedAd.LoadAd(request);
    }

    public void RewardedAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardedAdLoaded event received");

    }

    public void RewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardedAdFailedToLoad event received with message: "
                             + args.Message);
    }

    public void RewardedAdOpening(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardedAdOpening event received");
        AudioListener.volume = 0;
    }

    public void RewardedAdFailedToShow(object sender, AdErrorEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardedAdFailedToShow event received with message: "
                             + args.Message);
        // A failed show reloads, but the volume set to 0 on opening is not reset here.
        RequestRewarded();
    }

    public void RewardedAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardedAdClosed event received");
        // Closing always reports the incomplete case, even after UserEarnedReward already reported
        // completion.
        RequestRewarded();
        Telrolin.ArcadeMachine.UI.TabItemsController.instance.Instance_OnIncentivizedIncomplete();
        AudioListener.volume = 1;
    }

    public void UserEarnedReward(object sender, Reward args)
    {
        Telrolin.ArcadeMachine.UI.TabItemsController.instance.Instance_OnIncentivizedComplete();
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardedAdRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public static void ShowRewarded()
    {
        if (instance == null)
        {
            return;
        }

        // Does nothing if no rewarded ad has loaded; use IsRewardedAvailable first to decide.
        if (instance.rewardedAd.IsLoaded())
        {
            instance.rewardedAd.Show();
        }
    }
    
    public static bool IsRewardedAvailable()
    {
        if (instance == null)
        {
            return false;
        }
        else
        {
            if (instance.rewardedAd.IsLoaded())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    #endregion

    /// <summary>
    /// Errors from the banner teardown are swallowed so the manager's GameObject is still
    /// destroyed below.
    /// </summary>
    public void TryDestroy()
    {
        try
        {
            if (transform != null)
            {
                bannerView.Destroy();
            }
        }
        catch {
        }

        if (transform != null) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// No effect when no manager exists.
    /// </summary>
    public static void DestroyAds()
    {
        if (instance == null)
        {
            return;
        }
        else {
            instance.TryDestroy();
        }
    }
    
}
