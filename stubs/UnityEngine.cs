// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): only the members that the game's
// scripts and host/ use. Objects, components and the services the scripts call; the frame loop
// that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Rect
    {
        public float width, height;

        public Rect(float width, float height)
        {
            this.width = width;
            this.height = height;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    /// <summary>
    /// A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool Alive => true;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive;
            bool bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject original works here, and the rotation is ignored; Unity also clones a
        /// component's object and returns the copied component, and applies the rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject clone = (original as GameObject).Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            return clone as T;
        }

        /// <summary>
        /// The object dies at once and a component passed in is ignored; Unity destroys after the
        /// current update and can remove a single component.
        /// </summary>
        public static void Destroy(Object obj) => (obj as GameObject)?.Kill();

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly List<GameObject> children = new List<GameObject>();
        internal readonly GameObject parent;
        internal readonly bool asset;
        internal bool kept, destroyed;

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>
        /// An asset (a prefab) is never part of the scene: not drawn, hit or updated.
        /// </summary>
        public GameObject(string name, GameObject parent = null, bool asset = false)
        {
            this.name = name;
            this.parent = parent;
            this.asset = asset || (parent != null && parent.asset);
            parent?.children.Add(this);
            transform = AddComponent<Transform>();
            if (!this.asset)
                Engine.objects.Add(this);
        }

        internal override bool Alive => !destroyed;

        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);

        /// <summary>
        /// No Awake, OnEnable or OnDisable is called here, while Unity calls these when an object
        /// is activated or deactivated.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && !asset && activeInHierarchy)
                Engine.Call(behaviour, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default, which returns only
        /// components on active objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (GameObject child in children)
            {
                if (found != null)
                    break;
                found = child.GetComponentInChildren<T>();
            }
            return found;
        }

        internal GameObject Clone(GameObject newParent)
        {
            GameObject clone = new GameObject(name, newParent);
            clone.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => !(c is Transform)))
                clone.Attach(component.Copy());
            foreach (GameObject child in children)
                child.Clone(clone);
            return clone;
        }

        internal void Kill()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            children.ForEach(child => child.Kill());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override bool Alive => gameObject != null && gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        /// <summary>
        /// Calls the named method on every behaviour of this object, as a UI button's click does.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // A method that no behaviour has is silently skipped; Unity's default logs an error
            // when there is no receiver.
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Call(behaviour, methodName);
        }

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Art is a blank placeholder with a size in pixels, at 100 pixels a world unit.
    /// </summary>
    public class Sprite : Object
    {
        public Rect rect { get; }

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            rect = new Rect(width, height);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class BoxCollider2D : Component
    {
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// This is the first object with a Camera, without the MainCamera tag that Unity requires.
        /// </summary>
        public static Camera main => Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - c.x) / UnitsPerPixel, Screen.height / 2f + (position.y - c.y) / UnitsPerPixel, position.z);
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Input
    {
        internal static bool tapped;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && tapped;
    }

    public struct RaycastHit2D
    {
        public Transform transform { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Hits the active object with a BoxCollider2D, whose sprite bounds hold the point, that
        /// draws on top.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D hit = default;
            int topOrder = int.MinValue;
            foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<BoxCollider2D>() != null))
            {
                SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
                Vector3 p = go.transform.position, scale = go.transform.localScale;
                if (renderer?.sprite == null || renderer.sortingOrder < topOrder)
                    continue;
                if (Math.Abs(origin.x - p.x) * 200f <= renderer.sprite.rect.width * Math.Abs(scale.x)
                    && Math.Abs(origin.y - p.y) * 200f <= renderer.sprite.rect.height * Math.Abs(scale.y))
                {
                    hit.transform = go.transform;
                    topOrder = renderer.sortingOrder;
                }
            }
            return hit;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) => this.text = text;
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/&lt;path&gt;.txt as shipped beside the program; null when it is missing.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    /// <summary>
    /// Kept in a file of "KEY=value" lines, written on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "WordGame", "prefs.txt");
        static Dictionary<string, int> values;

        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values = null;
            }
        }

        static Dictionary<string, int> Values => values ??= File.Exists(filePath)
            ? File.ReadAllLines(filePath).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllLines(filePath, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);

        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);

        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
