// Stands in for GoogleMobileAds.Api (the Google Mobile Ads SDK), as AdsManager uses it, backed by a
// plain ad service: LoadAd raises OnAdLoaded and IsLoaded turns true; Show raises OnAdOpening, then
// (rewarded) OnUserEarnedReward, then OnAdClosed, and the ad is spent; Destroy ends a banner.
// Every event is raised at once, inside the call. Each step is recorded (EngineHost.Record "ads").
//
// Host knobs (public static, reset by HostReset):
//   MobileAds.Fill          - false: the service has no ads; LoadAd raises OnAdFailedToLoad("No fill"),
//                             as it does while the device is offline.
//   RewardedAd.WatchToEnd   - false: the player closes a rewarded video early (no OnUserEarnedReward).
using System;

namespace GoogleMobileAds.Api
{
    public class InitializationStatus
    {
        public override string ToString() => "ready";
    }

    public static class MobileAds
    {
        public static bool Fill = true;

        static void HostReset() { Fill = true; }

        internal static bool Filled => Fill && UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable;

        public static void Initialize(Action<InitializationStatus> initCompleteAction)
        {
            AdEvents.Note("mobile ads initialized");
            initCompleteAction?.Invoke(new InitializationStatus());
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        /// <summary>
        /// Only SmartBanner is declared here; the real AdSize also offers fixed sizes such as
        /// Banner and MediumRectangle, and a width-and-height constructor.
        /// </summary>
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        readonly string name;
        AdSize(string name) { this.name = name; }
        public override string ToString() => name;
    }

    /// <summary>
    /// Only Top is declared here; the real enum also has Bottom, Center and the four corners.
    /// </summary>
    public enum AdPosition { Top }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    static class AdEvents
    {
        internal static void Note(string text) => UnityEngine.EngineHost.Record("ads", text);
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request)
        {
            if (!MobileAds.Filled)
            {
                AdEvents.Note("interstitial " + adUnitId + " failed to load: No fill");
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                return;
            }
            loaded = true;
            AdEvents.Note("interstitial " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            AdEvents.Note("interstitial " + adUnitId + " open, audio volume " + UnityEngine.AudioListener.volume);
            AdEvents.Note("interstitial " + adUnitId + " closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Ends the ad: it shows no more.</summary>
        public void Destroy()
        {
            loaded = false;
            AdEvents.Note("interstitial " + adUnitId + " destroyed");
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize size;
        readonly AdPosition position;
        bool loaded, destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            size = adSize;
            this.position = position;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            if (!MobileAds.Filled)
            {
                AdEvents.Note("banner " + adUnitId + " failed to load: No fill");
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                return;
            }
            loaded = true;
            AdEvents.Note("banner " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Nothing is drawn: the banner shows only in the record, and only when Show follows a
        /// load, while the real SDK puts a banner on screen as soon as it loads.
        /// </summary>
        public void Show()
        {
            if (loaded && !destroyed) AdEvents.Note("banner " + adUnitId + " shown (" + size + ", " + position + ")");
        }

        public void Destroy()
        {
            if (destroyed) return;
            destroyed = true;
            loaded = false;
            AdEvents.Note("banner " + adUnitId + " destroyed");
        }
    }

    public class RewardedAd
    {
        public static bool WatchToEnd = true;

        static void HostReset() { WatchToEnd = true; }

        readonly string adUnitId;
        bool loaded;

        public RewardedAd(string adUnitId) { this.adUnitId = adUnitId; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request)
        {
            if (!MobileAds.Filled)
            {
                AdEvents.Note("rewarded " + adUnitId + " failed to load: No fill");
                OnAdFailedToLoad?.Invoke(this, new AdErrorEventArgs { Message = "No fill" });
                return;
            }
            loaded = true;
            AdEvents.Note("rewarded " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!loaded)
            {
                OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs { Message = "Ad not loaded" });
                return;
            }
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            AdEvents.Note("rewarded " + adUnitId + " open, audio volume " + UnityEngine.AudioListener.volume);
            if (WatchToEnd)
            {
                AdEvents.Note("rewarded " + adUnitId + " watched to the end");
                // The reward is fixed at one "coins" here; the real SDK passes the type and amount
                // set for the ad unit.
                OnUserEarnedReward?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            }
            else
            {
                AdEvents.Note("rewarded " + adUnitId + " closed early");
            }
            AdEvents.Note("rewarded " + adUnitId + " closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
