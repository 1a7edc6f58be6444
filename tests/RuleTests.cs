/*
 * Checks the rules behind the jobs: unset prefs, how the reward count's parity picks the
 * rewarded-video provider, a failed AdMob load, a penalty that empties the clock, the unlock
 * ceiling, how options are built, the last picker page and the level data itself. The tests share
 * the Play harness, so they drive the game only through presses, taps, waits and prefs.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void AnUnsetKeyReadsAsZeroAndASavedOneReadsBack()
    {
        Assert.Equal(0, Common.GetInt("NEVER_SET"));
        Common.SetInt(Common.KEY_REWARD_COUNT, 7);
        Assert.Equal(7, Common.GetInt(Common.KEY_REWARD_COUNT));
    }

    [Fact]
    public void AnOddRewardCountPicksAdMobARewardRaisesItAgainAndASkipGrantsNothing()
    {
        OpenLevel(0);
        Wait(ToTimeOver);
        // An odd count picks AdMob. The press raises 1 to 2, and the finished video raises it to
        // 3.
        Common.SetInt(Common.KEY_REWARD_COUNT, 1);
        Press("BtnBonusTimeClick");
        Assert.Contains("ads: AdMob rewarded video playing", Output);
        Assert.Equal(2, Common.GetInt(Common.KEY_REWARD_COUNT));
        Wait(3.5f);
        Assert.Equal(3, Common.GetInt(Common.KEY_REWARD_COUNT));
        Assert.False(Shown("canvasTimeOver"));

        // At count 3 the press picks AdMob and raises the count to 4, then that video is skipped.
        // The next press at 4 picks Unity Ads and raises it to 5. A skip grants no time and adds
        // no count, so the clock stays at 0 and the count ends at 5.
        Wait(ToTimeOver);
        Press("BtnBonusTimeClick");
        Engine.SkipVideo();
        Press("BtnBonusTimeClick");
        Assert.Contains("ads: Unity Ads rewarded video playing", Output);
        Engine.SkipVideo();
        Wait(3.5f);
        Assert.True(Shown("canvasTimeOver"));
        Assert.Equal("0", Text("txtTime"));
        Assert.Equal(5, Common.GetInt(Common.KEY_REWARD_COUNT));
    }

    [Fact]
    public void AnAdMobVideoThatFailedToLoadIsRequestedAgainWhenAskedFor()
    {
        OpenLevel(0);
        Wait(ToTimeOver);
        Common.SetInt(Common.KEY_REWARD_COUNT, 1);
        // With loads failing, the AdMob request reports its failure handler and no time is
        // granted.
        RewardBasedVideoAd.LoadsFail = true;
        Press("BtnBonusTimeClick");
        Wait(3.5f);
        Assert.Contains("HandleRewardBasedVideoFailedToLoad", Output);

        RewardBasedVideoAd.LoadsFail = false;
        Wait(ToTimeOver);
        Common.SetInt(Common.KEY_REWARD_COUNT, 1);
        // With loads working again, the first press only requests a new video, so the canvas
        // stays; the second press plays it.
        Press("BtnBonusTimeClick");
        Assert.True(Shown("canvasTimeOver"));
        Common.SetInt(Common.KEY_REWARD_COUNT, 1);
        Press("BtnBonusTimeClick");
        Wait(3.5f);
        Assert.False(Shown("canvasTimeOver"));
    }

    [Fact]
    public void AWrongLetterThatTakesTheClockToZeroEndsTheGameOnTheNextTick()
    {
        OpenLevel(0);
        GameObject wrong = WrongOption();
        // Waits until 4 seconds remain, e.g. 11 s from a full 15.
        Wait(int.Parse(Text("txtTime")) - 4);
        Assert.Equal("4", Text("txtTime"));
        Tap(wrong);
        // The penalty brings the clock to 0 at the tap, but the time-out sound waits for the next
        // clock tick, inside 0.6 s.
        Assert.Equal("0", Text("txtTime"));
        Assert.DoesNotContain("sound: timeOut", Output);

        Wait(0.6f);
        Assert.Contains("sound: timeOut", Output);
        Wait(1);
        Assert.True(Shown("canvasTimeOver"));
    }

    [Fact]
    public void OnlyTheFurthestLevelUnlocksAndNeverPastTheLast()
    {
        // Solving level 0 while the reach is 3 leaves the reach at 3, since only solving the
        // furthest level raises it.
        Common.SetInt(Common.KEY_MAX_REACH_LEVEL, 3);
        OpenLevel(0);
        SolveLevel();
        Assert.Equal(3, Common.GetInt(Common.KEY_MAX_REACH_LEVEL));

        // 188 is the last index, so solving it must not raise the reach, and Next stays on the
        // success screen at level 188.
        Common.SetInt(Common.KEY_MAX_REACH_LEVEL, 188);
        Press("BtnHomeClick");
        Wait(0.1f);
        Tap(Find("btn_2_0_188"));
        Wait(0.5f);
        SolveLevel();
        Assert.Equal(188, Common.GetInt(Common.KEY_MAX_REACH_LEVEL));
        Press("BtnNextClick");
        Wait(0.1f);
        Assert.True(Shown("canvasSuccess"));
        Assert.Equal(188, Common.GetInt(Common.KEY_CURR_LEVEL));
    }

    [Fact]
    public void OptionsAreFiveDistinctLettersThatHoldTheRightOne()
    {
        OpenLevel(0);
        string[] levelWords = LevelWords(0);
        for (int i = 0; i < 5; i++)
        {
            // On each of the five boards, the five option letters differ and one of them completes
            // a level word.
            Assert.Equal(5, Options().Select(Label).Distinct().Count());
            Assert.Contains(Options(), o => levelWords.Contains(Guess(o)));
            SolveWord();
        }
    }

    [Fact]
    public void TheLastPageHoldsLevels181To189InThreeRowsAndNextStopsThere()
    {
        // Reach 181 opens on the last page, which holds indices 180 to 188, nine buttons; Prev and
        // then Next come back to it.
        Common.SetInt(Common.KEY_MAX_REACH_LEVEL, 181);
        Press("BtnPlayClick");
        Wait(0.1f);
        Press("BtnPrevClick");
        Wait(1);
        Press("BtnNextClick");
        Wait(1);
        var buttons = Sprites("btn_");
        Assert.Equal(9, buttons.Count);
        Assert.Equal("btn_2_0_188", buttons[8].name);

        // Next on the last page must leave the same button objects in place.
        Press("BtnNextClick");
        Wait(1);
        Assert.Equal(buttons, Sprites("btn_"));
    }

    [Fact]
    public void EveryLevelIsFiveDictionaryWordsOfThreeToFourteenLetters()
    {
        for (int level = 0; level < Common.MAX_LEVEL; level++)
        {
            // LevelWords splits on newlines, so a trailing newline in a file would add an empty
            // sixth entry and fail the count.
            string[] words = LevelWords(level);
            Assert.Equal(5, words.Length);
            Assert.All(words, w => Assert.True(w.Length >= 3 && w.Length <= 14 && Dictionary.Contains(w), w));
        }
    }
}
