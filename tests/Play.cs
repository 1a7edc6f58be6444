using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as host/ does, with a PlayerPrefs file of the test's own, and plays it as a
/// player would: button presses, taps on sprites and waits on the game clock.
/// </summary>
public abstract class Play : IDisposable
{
    protected const float ToTimeOver = 16.5f;
    protected static readonly HashSet<string> Dictionary = new HashSet<string>(((TextAsset)Resources.Load("words")).text.Split('\n'));

    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "wordgame-" + Guid.NewGuid() + ".txt");
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Console.SetOut(output);
        Scenes.Register();
        Restart();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }

    /// <summary>
    /// A new run of the program on the same saved progress.
    /// </summary>
    protected void Restart()
    {
        Engine.Reset(prefsFile);
        Engine.Load("StartScene");
        Engine.Frame();
    }

    protected string Output => output.ToString();

    protected static void Press(string button) => Scenes.Press(button);

    protected static void Wait(float seconds) => Engine.Run(seconds);

    protected static void Tap(GameObject go) => Engine.Frame(Camera.main.WorldToScreenPoint(go.transform.position));

    protected static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    protected static bool Shown(string canvas) => Find(canvas) != null;

    protected static string Text(string name) => Find(name).GetComponent<Text>().text;

    protected static List<GameObject> Sprites(string prefix) =>
        Engine.Objects.Where(o => o.name.StartsWith(prefix) && o.activeInHierarchy).ToList();

    protected static string Label(GameObject go) => go.GetComponentInChildren<TextMeshPro>().text;

    protected static string SpriteName(GameObject go) => go.GetComponent<SpriteRenderer>().sprite.name;

    protected static bool BannerShown => BannerView.Shown;

    protected static string[] LevelWords(int level) => ((TextAsset)Resources.Load("Data/level_" + level)).text.Split('\n');

    protected static void OpenLevel(int level)
    {
        Press("BtnPlayClick");
        Wait(0.1f);
        Tap(Sprites("btn_").Single(b => b.name.EndsWith("_" + level)));
        Wait(0.5f);
    }

    protected static List<GameObject> Options() => Sprites("opt_");

    /// <summary>
    /// The word on the board with the option's letter in the blank.
    /// </summary>
    protected static string Guess(GameObject option) =>
        string.Concat(Sprites("letter(Clone)").Select(l => SpriteName(l) == "emptyLetter" ? Label(option) : Label(l)));

    protected static GameObject RightOption() => Options().First(o => Dictionary.Contains(Guess(o)));

    /// <summary>
    /// Solves words until one has a letter that makes no word, as all five may.
    /// </summary>
    protected static GameObject WrongOption()
    {
        while (Options().All(o => Dictionary.Contains(Guess(o))))
            SolveWord();
        return Options().First(o => !Dictionary.Contains(Guess(o)));
    }

    protected static void SolveWord()
    {
        Tap(RightOption());
        Wait(1.5f);
    }

    protected static void SolveLevel()
    {
        for (int i = 0; i < 5; i++)
            SolveWord();
        Wait(1.2f);
    }
}
