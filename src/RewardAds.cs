using UnityEngine;
using UnityEngine.Advertisements;
using TMPro;

public class RewardAds : MonoBehaviour
{
    string androidRewardGameId = "YOUR_ANDROID_GAME_ID";
    string iOSRewardGameId = "";
    bool testMode = false;
    private string rewardGameId;

    public static RewardAds instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            //Destroy this, this enforce our singleton pattern so there can only be one instance of RewardAds.
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
#if UNITY_ANDROID
        rewardGameId = androidRewardGameId;
#elif UNITY_IOS
        rewardGameId = iOSRewardGameId;
#endif
        InitUnityRewardAds();
    }

    private void InitUnityRewardAds()
    {
        if (string.IsNullOrEmpty(rewardGameId))
        {
            Debug.LogError("Failed to initialize Unity Reward Ads. Game ID is null or empty.");
            return;
        }

        if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Reward Ads. Platform not supported.");
            return;
        }

        if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Reward Ads is already initialized.");
            return;
        }

        Debug.Log($"Initialize Unity Reward Ads using Game ID {rewardGameId} with Test Mode {(testMode ? "enabled" : "disabled")}.");
        Advertisement.Initialize(rewardGameId, testMode);
    }

    public void CallRewarded()
    {
        string id = "rewardedVideo";

        var showOptions = new ShowOptions
        {
            resultCallback = HandleShowResult
        };

        if (Advertisement.IsReady(id)) { Advertisement.Show(id, showOptions); }
        else
        {
            Debug.Log("Unity Ads not ready !");
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed. User rewarded.");
                Common.RewardSuccess();
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                Common.RewardFail();
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                Common.RewardFail();
                break;
        }
    }
}
