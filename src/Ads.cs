/*
 * Owns the AdMob banner and one interstitial as a persistent singleton. Start creates a bottom
 * smart banner, starts its load and hides it at once. GameScene then shows and hides it through
 * Common. The interstitial is rebuilt on each RequestInter0 and shown by ShowInter0 only when it
 * has loaded.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class Ads : MonoBehaviour
{
    bool testMode;
    string gameId;
    string admobAdsId0, admobAdsId1, admobBannerAdsId;
    InterstitialAd interstitial0, interstitial1;
    BannerView bannerView;
    //Admob
    string androidAdmobId0 = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    string iosAdmobId = string.Empty;
    string androidBannerAds = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
    string iosBannerAds = string.Empty;
    public static Ads Inst;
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
        admobAdsId0 = androidAdmobId0;
        admobBannerAdsId = androidBannerAds;
        RequestBanner(false);
        HideBanner();
    }
    private void RequestBanner(bool isTop)
    {
        // isTop picks the screen edge; Start passes false, so the banner sits at the bottom.
        if (isTop)
            bannerView = new BannerView(admobBannerAdsId, AdSize.SmartBanner, AdPosition.Top);
        else
            bannerView = new BannerView(admobBannerAdsId, AdSize.SmartBanner, AdPosition.Bottom);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);
    }
    public void HideBanner()
    {
        // Needs RequestBanner to have run in Start, since bannerView is null before that.
        bannerView.Hide();
    }
    public void ShowBanner()
    {
        bannerView.Show();
    }

    /// <summary>
    /// Each call destroys the interstitial and replaces it with a new request. The game scene calls
    /// this every time it starts.
    /// </summary>
    public void RequestInter0()
    {
        if (this.interstitial0 != null)
            this.interstitial0.Destroy();
        this.interstitial0 = new InterstitialAd(admobAdsId0);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial0.LoadAd(request);
    }
    public void ShowInter0()
    {
        // Expects RequestInter0 to have run at least once, because interstitial0 is only created
        // there; IsInterAds0_Available is the null-checked form of this test.
        if (interstitial0.IsLoaded())
            interstitial0.Show();
    }
    public bool IsInterAds0_Available()
    {
        if (interstitial0 == null)
            return false;
        return interstitial0.IsLoaded();
    }
}
