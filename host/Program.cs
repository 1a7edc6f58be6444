// The start: plays the part of Unity's player and the three scene files. It builds each scene with
// its objects, components and inspector values, loads StartScene and runs the game from commands
// typed one a line, printing the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Every button made for the current scene, emptied by Begin; Press and PrintScreen match them
    /// by name and check activeInHierarchy, so a button inside a hidden canvas counts as absent.
    /// </summary>
    static readonly List<GameObject> buttons = new List<GameObject>();
    static readonly List<GameObject> canvases = new List<GameObject>();
    /// <summary>
    /// The scene's main behaviour; Press sends the handler name to this object and not to the
    /// button, so every handler must be a method of this script.
    /// </summary>
    static MonoBehaviour script;

    public static void Register()
    {
        // Engine.Load finds a scene's builder in its dictionary by name, so these entries must
        // exist before the first Load.
        Engine.Register("StartScene", BuildStartScene);
        Engine.Register("LevelScene", BuildLevelScene);
        Engine.Register("GameScene", BuildGameScene);
    }

    static void BuildStartScene()
    {
        Begin();
        GameObject audio = new GameObject("AudioPlay");
        audio.AddComponent<AudioSource>();
        AudioPlay audioPlay = audio.AddComponent<AudioPlay>();
        // The clip fields are private instance fields, so they are set through reflection; each
        // name is the clip plus "Clip", such as "clickClip", and a field that is absent makes
        // GetField return null and SetValue throw.
        foreach (string clip in new[] { "click", "wrong", "right", "timeOut" })
            typeof(AudioPlay).GetField(clip + "Clip", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(audioPlay, new AudioClip(clip));
        new GameObject("Ads").AddComponent<Ads>();
        new GameObject("AdmobRewardedAds").AddComponent<AdmobRewardedAds>();
        new GameObject("RewardAds").AddComponent<RewardAds>();
        script = new GameObject("StartScene").AddComponent<StartScene>();
        Button("BtnPlayClick");
    }

    static void BuildLevelScene()
    {
        Begin();
        LevelScene levelScene = new GameObject("LevelScene").AddComponent<LevelScene>();
        // Prefabs are assets, so they are not in Engine.Objects and are never drawn or hit until
        // the script instantiates them; only "btn" gets a collider, so taps reach its clones and
        // not the lock clones.
        levelScene.btnPrefab = Prefab("btn", 128, 128, true);
        levelScene.lockPrefab = Prefab("lock", 128, 128, false);
        levelScene.canvasInstruction = Canvas("canvasInstruction", "BtnOKClick");
        script = levelScene;
        Button("BtnHelpClick");
        Button("BtnPrevClick");
        Button("BtnNextClick");
    }

    static void BuildGameScene()
    {
        Begin();
        GameScene gameScene = new GameObject("GameScene").AddComponent<GameScene>();
        gameScene.bgLetterPrefab = Prefab("bgLetter", 128, 128, true);
        gameScene.emptyLetterPrefab = Prefab("emptyLetter", 128, 128, false);
        gameScene.letterPrefab = Prefab("letter", 128, 128, false);
        gameScene.letterShowPrefab = Prefab("letterShow", 512, 128, false);
        gameScene.bigAsset = (TextAsset)Resources.Load("words");
        gameScene.txtLevel = new GameObject("txtLevel").AddComponent<Text>();
        gameScene.txtComplete = new GameObject("txtComplete").AddComponent<Text>();
        gameScene.txtTime = new GameObject("txtTime").AddComponent<Text>();
        gameScene.canvasTimeOver = Canvas("canvasTimeOver", "BtnBonusTimeClick", "BtnExitClick");
        gameScene.canvasGameOver = Canvas("canvasGameOver", "BtnRetryClick", "BtnHomeClick", "BtnRateClick");
        gameScene.canvasSuccess = Canvas("canvasSuccess", "BtnNextClick", "BtnRetryClick", "BtnHomeClick", "BtnRateClick");
        script = gameScene;
    }

    static void Begin()
    {
        buttons.Clear();
        canvases.Clear();
        new GameObject("Main Camera").AddComponent<Camera>();
    }

    static GameObject Prefab(string name, float width, float height, bool collider)
    {
        // The third argument marks the object as an asset, so it is not added to the scene's
        // objects and its behaviours get no Awake.
        GameObject prefab = new GameObject(name, null, true);
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite(name, width, height);
        if (collider)
            prefab.AddComponent<BoxCollider2D>();
        // The child inherits the asset flag from its parent; PrintScreen reads its text through
        // GetComponentInChildren to show the label drawn on each sprite.
        new GameObject("text", prefab).AddComponent<TextMeshPro>();
        return prefab;
    }

    static GameObject Canvas(string name, params string[] buttonNames)
    {
        GameObject canvas = new GameObject(name);
        foreach (string buttonName in buttonNames)
            Button(buttonName, canvas);
        // Canvases start hidden, so their buttons are inactive in the hierarchy and Press rejects
        // them until the script shows the canvas.
        canvas.SetActive(false);
        canvases.Add(canvas);
        return canvas;
    }

    /// <summary>
    /// A button is a bare named object with no components; only its name and whether it is active
    /// in the hierarchy matter.
    /// </summary>
    static void Button(string name, GameObject canvas = null) => buttons.Add(new GameObject(name, canvas));

    /// <summary>
    /// A shown button's click: calls the handler of that name on the scene's script.
    /// </summary>
    public static void Press(string name)
    {
        // The handler runs inside one engine frame, after Start of new behaviours and before
        // Update, and SendMessage calls it on every behaviour of the script's object.
        if (buttons.Any(button => button.name == name && button.activeInHierarchy))
            Engine.Frame(press: () => script.SendMessage(name));
        else
            Console.WriteLine("no button " + name + " on the screen");
    }

    public static void PrintScreen()
    {
        Console.WriteLine("== " + Engine.SceneName + " | banner " + (BannerView.Shown ? "shown" : "hidden")
            + " | buttons: " + string.Join(" ", buttons.Where(button => button.activeInHierarchy).Select(button => button.name)));
        foreach (GameObject canvas in canvases.Where(canvas => canvas.activeInHierarchy))
            Console.WriteLine("canvas " + canvas.name);
        // Objects come in creation order; texts print wherever they are, while sprites print only
        // when their screen point lies inside the 1080 by 1920 screen.
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            // Camera.main is the first object with a Camera, the "Main Camera" from Begin; with
            // the camera at the origin and size 5, world point (0, 0) maps to (540, 960).
            Vector3 at = Camera.main.WorldToScreenPoint(go.transform.position);
            if (text != null)
                Console.WriteLine("text " + go.name + ": " + text.text);
            else if (sprite != null && at.x >= 0 && at.x <= Screen.width && at.y >= 0 && at.y <= Screen.height)
                Console.WriteLine($"sprite {go.name} [{sprite.sprite.name}] \"{go.GetComponentInChildren<TextMeshPro>()?.text}\" at {at.x:0} {at.y:0}");
        }
    }
}

public static class Program
{
    public static void Main()
    {
        // Registration must come before Load, which looks the builder up by name.
        Scenes.Register();
        Engine.Load("StartScene");
        Scenes.PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces are collapsed, so "click  540 960" still splits into three words.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                return;
            // A click is one frame with the tap at screen coordinates: Input.mousePosition is set
            // and GetMouseButtonDown(0) is true for that frame only.
            if (words[0] == "click" && words.Length == 3)
                Engine.Frame(new Vector2(Number(words[1]), Number(words[2])));
            else if (words[0] == "press" && words.Length == 2)
                Scenes.Press(words[1]);
            else if (words[0] == "wait" && words.Length == 2)
                Engine.Run(Number(words[1]));
            else if (words[0] == "skip")
                Engine.SkipVideo();
            else
                Console.WriteLine("commands: click X Y, press NAME, wait SECONDS, skip, quit");
            // The screen is printed after every command, including the usage line.
            Scenes.PrintScreen();
        }
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same under every locale; a word that is not a number
    /// throws FormatException, which nothing here catches.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
}
