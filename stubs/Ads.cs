// Stand-in for the AdMob (GoogleMobileAds.Api) and Unity Ads (UnityEngine.Advertisements)
// plug-ins. Nothing is fetched: loads succeed at once (a test may make rewarded loads fail), the
// banner's state is kept for the screen, an interstitial shows once per load, and a rewarded
// video plays a few seconds of game time before it rewards, unless it is skipped.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The one rewarded video that can be playing, for either network.
    /// </summary>
    internal static class AdVideo
    {
        public const float Seconds = 3f;
        static Action finished, skipped;
        static double endTime;

        internal static void Play(string network, Action onFinished, Action onSkipped)
        {
            Console.WriteLine("ads: " + network + " rewarded video playing");
            finished = onFinished;
            skipped = onSkipped;
            endTime = Engine.time + Seconds;
        }

        internal static void Update()
        {
            if (finished != null && Engine.time >= endTime - 1e-6)
                End(finished);
        }

        internal static void Skip()
        {
            if (skipped != null)
                End(skipped);
        }

        static void End(Action ending)
        {
            finished = skipped = null;
            ending();
        }

        internal static void Reset()
        {
            finished = skipped = null;
            UnityEngine.Advertisements.Advertisement.isInitialized = false;
            RewardBasedVideoAd.Instance = new RewardBasedVideoAd();
            RewardBasedVideoAd.LoadsFail = false;
            BannerView.Shown = false;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class BannerView
    {
        /// <summary>
        /// Whether the banner is on the screen.
        /// </summary>
        public static bool Shown { get; internal set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
        }

        public void Show() => Shown = true;

        public void Hide() => Shown = false;
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Destroy() => loaded = false;

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("ads: interstitial shown");
        }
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

    public class RewardBasedVideoAd
    {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();

        /// <summary>
        /// While set, as when the network is down, a load fails and raises FailedToLoad.
        /// </summary>
        public static bool LoadsFail { get; set; }

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (LoadsFail)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        /// <summary>
        /// A finished video raises Rewarded, then Closed; a skipped one only Closed.
        /// </summary>
        public void Show()
        {
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            AdVideo.Play("AdMob", () =>
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = "seconds", Amount = 15 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;

        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions) =>
            GoogleMobileAds.Api.AdVideo.Play("Unity Ads", () => showOptions.resultCallback(ShowResult.Finished),
                () => showOptions.resultCallback(ShowResult.Skipped));
    }
}
