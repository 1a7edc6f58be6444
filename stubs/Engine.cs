// Stand-in for the Unity engine's player loop and scene loading (UnityEngine.SceneManagement):
// frames of 1/60 s of game time, Awake/Start/Update called by name, coroutines on the game clock,
// and scenes built by the builders that host/ registers in place of the scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double wakeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static long frame;
        internal static string pendingScene;

        /// <summary>
        /// Game time in seconds.
        /// </summary>
        public static double time => frame * (double)FrameTime;

        public static string SceneName { get; private set; }

        /// <summary>
        /// The live objects of the scene, in the order they were made.
        /// </summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        /// <summary>
        /// Destroys everything not kept by DontDestroyOnLoad and builds the named scene.
        /// </summary>
        public static void Load(string sceneName)
        {
            pendingScene = null;
            foreach (GameObject go in objects.Where(o => o.parent == null && !o.kept).ToList())
                go.Kill();
            SceneName = sceneName;
            builders[sceneName]();
        }

        /// <summary>
        /// A fresh start, as a new run of the program: no objects, no running ads, and PlayerPrefs
        /// read from the given file.
        /// </summary>
        public static void Reset(string prefsFile)
        {
            foreach (GameObject go in objects.ToList())
                go.Kill();
            routines.Clear();
            DG.Tweening.DOTween.Clear();
            GoogleMobileAds.Api.AdVideo.Reset();
            PlayerPrefs.FilePath = prefsFile;
        }

        /// <summary>
        /// One frame: Start for new behaviours, the UI press, Update, coroutines, tweens and ads,
        /// then a requested scene load. A tap is down for this frame only.
        /// </summary>
        public static void Frame(Vector3? tap = null, Action press = null)
        {
            frame++;
            Input.tapped = tap.HasValue;
            Input.mousePosition = tap ?? Input.mousePosition;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            press?.Invoke();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
                Call(behaviour, "Update");
            foreach (Routine routine in routines.ToList())
            {
                if (time >= routine.wakeAt - 1e-6)
                    Step(routine);
            }
            DG.Tweening.DOTween.Update(FrameTime);
            GoogleMobileAds.Api.AdVideo.Update();
            Input.tapped = false;
            if (pendingScene != null)
                Load(pendingScene);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
                Frame();
        }

        public static void SkipVideo() => GoogleMobileAds.Api.AdVideo.Skip();

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static void Call(MonoBehaviour behaviour, string methodName)
        {
            if (behaviour == null)
                return;
            (Type, string) key = (behaviour.GetType(), methodName);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = key.Item1.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        /// <summary>
        /// Runs a coroutine to its next yield; it stops with its owner.
        /// </summary>
        static void Step(Routine routine)
        {
            if (routine.owner == null || !routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.wakeAt = time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene changes at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
