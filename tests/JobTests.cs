/*
 * Plays each feature end to end through the Play helpers: buttons are pressed by handler name,
 * sprites are tapped at their screen position, and Wait advances the game clock. The checks then
 * read the scene name, which canvases are active, UI texts, saved prefs and the console lines
 * written for sounds, ads and opened URLs. Each test starts on a prefs file of its own, and any
 * saved progress a test needs is set through Common before its first press. Wait lengths follow
 * the game's timings: 0.1 s for a scene, about 0.8 s for a floated word, and 15 s for the clock.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each of the game's jobs, played as a player would.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void PlayOnTheTitleClicksAndOpensThePicker()
    {
        Press("BtnPlayClick");

        Assert.Equal("LevelScene", Engine.SceneName);
        Assert.Contains("sound: click", Output);
    }

    [Fact]
    public void PickerOpensOnTheFurthestPageWithNumbersUpToItAndLocksAfter()
    {
        // Levels are zero-based and labels show index plus one, so reach 22 unlocks indices 20 to
        // 22 on the second page: labels 21, 22 and 23, with the other 17 locked.
        Common.SetInt(Common.KEY_MAX_REACH_LEVEL, 22);
        Press("BtnPlayClick");
        Wait(0.1f);

        var buttons = Sprites("btn_");
        Assert.Equal(20, buttons.Count);
        Assert.Equal(new[] { "21", "22", "23" }, buttons.Take(3).Select(Label));
        Assert.All(buttons.Skip(3), b => Assert.Equal("lock", SpriteName(b)));
    }

    [Fact]
    public void InstructionsShowOnTheFirstVisitOnlyAndHelpAndOkToggleThem()
    {
        Press("BtnPlayClick");
        Wait(0.1f);
        Assert.True(Shown("canvasInstruction"));
        Press("BtnOKClick");
        Assert.False(Shown("canvasInstruction"));
        Press("BtnHelpClick");
        Assert.True(Shown("canvasInstruction"));

        // Restart keeps the prefs file, so the first visit is already recorded.
        Restart();
        Press("BtnPlayClick");
        Wait(0.1f);
        Assert.False(Shown("canvasInstruction"));
    }

    [Fact]
    public void NextAndPrevSlideWholePagesWithInputBlockedWhileSliding()
    {
        Press("BtnPlayClick");
        Wait(0.1f);
        Press("BtnNextClick");
        // The second press comes while the page is still sliding and must be ignored, so the view
        // moves one page and its first button is index 20.
        Press("BtnNextClick");
        Wait(1);
        Assert.Equal("btn_0_0_20", Sprites("btn_")[0].name);
        Assert.Equal(20, Sprites("btn_").Count);

        Press("BtnPrevClick");
        Wait(1);
        Assert.Equal("1", Label(Sprites("btn_")[0]));
    }

    [Fact]
    public void AnUnlockedLevelOpensTheGameAndALockedOneDoesNothing()
    {
        Common.SetInt(Common.KEY_MAX_REACH_LEVEL, 2);
        Press("BtnPlayClick");
        Wait(0.1f);

        // Index 3 is past reach 2, so the tap must leave the picker open; index 2 equals the reach
        // and opens the game.
        Tap(Find("btn_0_3_3"));
        Wait(0.1f);
        Assert.Equal("LevelScene", Engine.SceneName);

        Tap(Find("btn_0_2_2"));
        Wait(0.1f);
        Assert.Equal("GameScene", Engine.SceneName);
        Assert.Equal(2, Common.GetInt(Common.KEY_CURR_LEVEL));
    }

    [Fact]
    public void ARightLetterScoresFloatsTheWordAndBringsTheNextOne()
    {
        OpenLevel(0);
        // The level label is index plus one over the level count, the score counts solved words
        // out of five, and the clock starts at 15.
        Assert.Equal(new[] { "1/189", "0/5", "15" }, new[] { Text("txtLevel"), Text("txtComplete"), Text("txtTime") });
        // Exactly one letter of the board word is blank.
        Assert.Single(Sprites("letter(Clone)"), l => SpriteName(l) == "emptyLetter");
        Assert.Equal(5, Options().Count);
        Assert.True(BannerShown);

        GameObject right = RightOption();
        string word = Guess(right);
        Tap(right);
        // After 0.8 s the guessed word floats as letterShow; by 1.6 s it is gone and five fresh
        // options stand.
        Wait(0.8f);
        Assert.Contains("sound: right", Output);
        Assert.Equal("1/5", Text("txtComplete"));
        Assert.Equal(word, Label(Find("letterShow(Clone)")));

        Wait(0.8f);
        Assert.Null(Find("letterShow(Clone)"));
        Assert.Equal(5, Options().Count);
    }

    [Fact]
    public void ALevelFileEndingInANewlineStillHoldsItsFiveWords()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "level_0.txt");
        string words = File.ReadAllText(file);
        // Appends a trailing newline to the level file in the output directory; the finally block
        // restores it so other tests read the file unchanged.
        File.WriteAllText(file, words + "\n");
        try
        {
            OpenLevel(0);
            Assert.Equal("0/5", Text("txtComplete"));
            SolveLevel();
            Assert.True(Shown("canvasSuccess"));
        }
        finally
        {
            File.WriteAllText(file, words);
        }
    }

    [Fact]
    public void ALetterThatMakesAnotherDictionaryWordIsAcceptedToo()
    {
        OpenLevel(0);
        string[] levelWords = LevelWords(0);
        // Each round looks for an option that spells a dictionary word outside the level's five;
        // if none is found, one word is solved. At 5/5 the success screen comes after 1.2 s and
        // Retry replays the level, so up to 50 boards are tried.
        for (int tries = 0; tries < 50; tries++)
        {
            GameObject other = Options().FirstOrDefault(o => Dictionary.Contains(Guess(o)) && !levelWords.Contains(Guess(o)));
            if (other != null)
            {
                string score = Text("txtComplete");
                string word = Guess(other);
                Tap(other);
                Wait(0.8f);
                Assert.Equal(word, Label(Find("letterShow(Clone)")));
                // A changed score shows that the other word was counted as right.
                Assert.NotEqual(score, Text("txtComplete"));
                return;
            }
            SolveWord();
            if (Text("txtComplete") == "5/5")
            {
                Wait(1.2f);
                Press("BtnRetryClick");
                Wait(0.1f);
            }
        }
        Assert.Fail("no option ever made another word");
    }

    [Fact]
    public void AWrongLetterSoundsFliesThereAndBackAndCostsFourSeconds()
    {
        OpenLevel(0);
        GameObject wrong = WrongOption();
        Vector3 start = wrong.transform.position;
        int time = int.Parse(Text("txtTime"));
        string score = Text("txtComplete");

        Tap(wrong);
        // The penalty applies at the tap, before any frame passes, e.g. 15 becomes 11.
        Assert.Equal((time - 4).ToString(), Text("txtTime"));
        Wait(0.3f);
        // At 0.3 s the letter is still in flight; by 0.9 s it is back at its start height within
        // three decimals.
        Assert.NotEqual(start.y, wrong.transform.position.y);
        Wait(0.6f);
        Assert.Equal(start.y, wrong.transform.position.y, 3);
        Assert.Contains("sound: wrong", Output);
        Assert.Equal(score, Text("txtComplete"));
    }

    [Fact]
    public void AtZeroTheTimeOutSoundsInputStopsAndTimeOverShowsASecondLater()
    {
        OpenLevel(0);
        // After 15 s the clock reads 0 and the sound plays, but the time-over canvas waits one
        // more second.
        Wait(15);
        Assert.Equal("0", Text("txtTime"));
        Assert.Contains("sound: timeOut", Output);
        Assert.False(Shown("canvasTimeOver"));

        // A right letter tapped after zero must not score.
        Tap(RightOption());
        Wait(1);
        Assert.Equal("0/5", Text("txtComplete"));
        Assert.True(Shown("canvasTimeOver"));
        Assert.False(BannerShown);
    }

    [Fact]
    public void AWatchedVideoGivesFifteenSecondsAgain()
    {
        OpenLevel(0);
        // ToTimeOver covers the 15 s clock plus the one-second delay, with margin.
        Wait(ToTimeOver);
        Press("BtnBonusTimeClick");
        Assert.Contains("ads: Unity Ads rewarded video playing", Output);
        Wait(3.5f);

        Assert.False(Shown("canvasTimeOver"));
        Assert.Equal("15", Text("txtTime"));
        Assert.True(BannerShown);
        // The unset reward count reads 0, which is even and picks Unity Ads; the press raises it
        // to 1 and the finished video raises it to 2.
        Assert.Equal(2, Common.GetInt(Common.KEY_REWARD_COUNT));
        Wait(1);
        // The clock runs again once the video ends.
        Assert.Equal("14", Text("txtTime"));
    }

    [Fact]
    public void ExitShowsGameOverAndTheInterstitial()
    {
        OpenLevel(0);
        Wait(ToTimeOver);
        Press("BtnExitClick");
        Wait(0.2f);

        Assert.False(Shown("canvasTimeOver"));
        Assert.True(Shown("canvasGameOver"));
        Assert.Contains("ads: interstitial shown", Output);
    }

    [Fact]
    public void TheLastWordUnlocksTheNextLevelAndShowsSuccess()
    {
        OpenLevel(0);
        SolveLevel();

        Assert.True(Shown("canvasSuccess"));
        Assert.False(BannerShown);
        // Solving level 0 raises the furthest reach from 0 to 1.
        Assert.Equal(1, Common.GetInt(Common.KEY_MAX_REACH_LEVEL));
        Assert.Contains("ads: interstitial shown", Output);
    }

    [Fact]
    public void EndScreenButtonsRateGoNextRetryAndHome()
    {
        OpenLevel(0);
        SolveLevel();
        Press("BtnRateClick");
        Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.example.wordgame", Output);
        // Next moves on from level 1 to level 2, so the label reads 2/189.
        Press("BtnNextClick");
        Wait(0.1f);
        Assert.Equal("2/189", Text("txtLevel"));

        Wait(ToTimeOver);
        Press("BtnExitClick");
        // Exit leads to game over, and Retry replays the same level.
        Press("BtnRetryClick");
        Wait(0.1f);
        Assert.Equal("2/189", Text("txtLevel"));
        Assert.False(Shown("canvasGameOver"));

        Wait(ToTimeOver);
        Press("BtnExitClick");
        Press("BtnHomeClick");
        Assert.Equal("LevelScene", Engine.SceneName);
        // Two to open the level, then one for each of the six presses.
        Assert.Equal(8, Regex.Matches(Output, "sound: click").Count);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        OpenLevel(0);
        SolveLevel();

        // The prefs file survives the restart, so the picker skips the instructions and shows
        // level 2 unlocked, while the current level reads 0.
        Restart();
        Press("BtnPlayClick");
        Wait(0.1f);
        Assert.False(Shown("canvasInstruction"));
        Assert.Equal("2", Label(Find("btn_0_1_1")));
        Assert.Equal(0, Common.GetInt(Common.KEY_CURR_LEVEL));
    }
}
