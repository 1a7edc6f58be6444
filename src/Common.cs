/*
 * Holds shared game constants and PlayerPrefs keys, plus static helpers that route sound, banner,
 * interstitial and rewarded-video calls to the persistent singletons. Progress values are written
 * with SetInt and read with GetInt, which treats a missing key as 0, so a fresh install starts at
 * level index 0.
 */
using UnityEngine;

public class Common : MonoBehaviour
{
    /// <summary>
    /// Level indices run from 0 to MAX_LEVEL - 1; with 189, the last playable index is 188, shown
    /// as 189/189.
    /// </summary>
    public static int MAX_LEVEL = 189;
    public static float H_P = 0.02f;
    public static float H_LIMIT = 0.62f;
    public static int BTN_ORDER = 10;
    public static int LETTER_ORDER = 10;
    public static int MAX_OPT = 5;

    public static string KEY_CURR_LEVEL = "CURR_LEVEL";
    public static string KEY_MAX_REACH_LEVEL = "MAX_REACH_LEVEL";
    public static string KEY_REWARD_COUNT = "REWARD_COUNT";
    public static string KEY_FIRST_PLAY = "FIRST_PLAY";

    public static string androidUrl = "https://play.google.com/store/apps/details?id=com.example.wordgame";

    public static void SetInt(string keyStr, int val)
    {
        PlayerPrefs.SetInt(keyStr, val);
        // Saving on every write keeps progress on disk even if the app is closed abruptly.
        PlayerPrefs.Save();
    }

    public static int GetInt(string keyStr)
    {
        int val = 0;
        if (PlayerPrefs.HasKey(keyStr))
            val = PlayerPrefs.GetInt(keyStr);
        return val;
    }

    public static void ClickSound()
    {
        AudioPlay.Inst.PlayClick();
    }

    public static void RightSound()
    {
        AudioPlay.Inst.PlayRight();
    }

    public static void WrongSound()
    {
        AudioPlay.Inst.PlayWrong();
    }

    public static void Rate()
    {
        Application.OpenURL(androidUrl);
    }

    public static void CallRewardVid()
    {
        int count = GetInt(Common.KEY_REWARD_COUNT);
        // Even counts go to RewardAds and odd counts to AdMob. This call and RewardSuccess each
        // add 1, so a granted reward adds 2 in all. From 0, a granted reward leaves 2 and the next
        // press uses RewardAds again. An unrewarded try leaves 1, so the next press switches to
        // AdMob.
        if (count % 2 == 0)
        {
            //Call Unity
            RewardAds.instance.CallRewarded();
        }
        else
        {
            //Call Admob
            AdmobRewardedAds.Inst.CallAdmobReward();
        }

        SetInt(Common.KEY_REWARD_COUNT, count + 1);

    }

    public static void RewardSuccess()
    {
        int count = GetInt(Common.KEY_REWARD_COUNT);
        SetInt(Common.KEY_REWARD_COUNT, count + 1);
        GameScene.Inst.RewardSuccess();
    }

    public static void RewardFail()
    {
    }

    public static void HideBanner()
    {
        Ads.Inst.HideBanner();
    }
    public static void ShowBanner()
    {
        Ads.Inst.ShowBanner();
    }
    public static void ShowAds()
    {
        Ads.Inst.ShowInter0();
    }
    public static void CreateAds()
    {
        Ads.Inst.RequestInter0();
    }
}
