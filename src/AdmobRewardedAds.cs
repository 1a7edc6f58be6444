/*
 * Runs the AdMob rewarded-video flow as one persistent object. Awake keeps the first instance
 * across scene loads and destroys later copies. Start initializes the SDK, hooks every handler to
 * the shared RewardBasedVideoAd and requests the first video. CallAdmobReward plays the video when
 * it is ready. A granted reward goes to Common.RewardSuccess and a load failure goes to
 * Common.RewardFail, while closing the video starts the next request.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobRewardedAds : MonoBehaviour
{
    /// <summary>
    /// Shared SDK object, filled in Start; every member that touches it assumes Start has already
    /// run.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;
    public static AdmobRewardedAds Inst;

    //Admob
    string androidAppId = "YOUR_ADMOB_APP_ID";
    string androidAdmobRewardId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

    void Awake()
    {
        if (Inst == null)
        {
            Inst = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Inst != this)
            Destroy(gameObject);
    }

    void Start()
    {
        // The handlers are attached before RequestRewardBasedVideo runs, so the outcome of the
        // first load reaches them.
        MobileAds.Initialize(androidAppId);

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        RequestRewardBasedVideo();
    }

    private void RequestRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, androidAdmobRewardId);
    }

    /// <summary>
    /// Shows the video only if it has loaded. Otherwise it requests a new one, as a failed load is
    /// not requested again, and no reward event follows, so the time-over screen stays up.
    /// </summary>
    public void CallAdmobReward()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
        else
        {
            this.RequestRewardBasedVideo();
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        // The failure is forwarded to Common, and its message is only logged here.
        Common.RewardFail();
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        // Requesting on close starts loading a fresh video for the next bonus-time press, so the
        // next CallAdmobReward can find one loaded.
        this.RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        // Type and amount are only logged; the game grants the same fixed time refill whatever
        // they are.
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
        // Common.RewardSuccess bumps the stored reward counter and resumes the round in GameScene.
        Common.RewardSuccess();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
}
