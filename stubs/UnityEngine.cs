// Stand-in for the Unity engine, not an engine: the objects, components and calls that UIController
// and its companions use, and Engine, a small player loop that the example drives. Nothing is drawn
// and no sound is played; what would be heard or opened is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking { }

namespace UnityEngine {
    public class Object {
        public string name;
        /// <summary>
        /// Unity's Instantiate clones the object with all its components and children. This copy
        /// has only the name with "(Clone)" added and the position, and the rotation is ignored.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            return copy;
        }
        /// <summary>
        /// Unity waits until the frame ends and can also destroy a single component. Here the
        /// object goes at once, a component throws InvalidCastException, and the object's children
        /// stay in Engine.Objects.
        /// </summary>
        public static void Destroy(Object obj) {
            GameObject gameObject = (GameObject)obj;
            gameObject.transform.parent = null;
            Engine.Objects.Remove(gameObject);
        }
        /// <summary>
        /// Unity skips inactive objects by default; this one also returns components on inactive
        /// objects.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object {
            return Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object {
        readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.Objects.Add(this);
        }
        /// <summary>
        /// Unlike Unity, no OnEnable or OnDisable message is sent.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
        }
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T GetComponentInParent<T>() where T : class {
            return GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) {
                Engine.Behaviours.Add(behaviour);
            }
            return component;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }
    public class Behaviour : Component {
        public bool enabled = true;
    }
    public class MonoBehaviour : Behaviour {
        public void Invoke(string methodName, float time) {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Engine.Schedule(time, this, methodName, () => method.Invoke(this, null));
        }
        public void CancelInvoke() {
            Engine.Pending.RemoveAll(p => p.Owner == this);
        }
        public void CancelInvoke(string methodName) {
            Engine.Pending.RemoveAll(p => p.Owner == this && p.Name == methodName);
        }
        // The stand-in runs no coroutines, so there are none to stop.
        public void StopAllCoroutines() { }
    }

    public class Transform : Component {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position, eulerAngles;
        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Unity's Find also takes a slash-separated path to a deeper child; this one matches
        /// direct children by name only.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);
    }
    public class RectTransform : Transform {
        public Vector3 anchoredPosition;
    }

    public record struct Vector2(float x, float y) {
        public static Vector2 zero => default;
    }
    public record struct Vector3(float x, float y, float z) {
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }
    public struct Quaternion {
        public static readonly Quaternion identity;
    }
    public record struct Rect(float x, float y, float width, float height);
    public record struct Color(float r, float g, float b, float a) {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public class Texture2D : Object {
        public int width, height;
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }
    }
    public class Sprite : Object {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }
    public class AudioClip : Object { }
    public class Animator : Behaviour { }
    public class AudioListener : Behaviour { }
    public class Camera : Behaviour {
        /// <summary>
        /// Unity's main is the first enabled camera tagged MainCamera; here it is the first Camera
        /// component on any object, whatever its state.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }
    public class AudioSource : Behaviour {
        public void PlayOneShot(AudioClip clip) {
            if (enabled) {
                Console.WriteLine("Sound: " + clip.name);
            }
        }
    }

    public static class Time {
        public static float time { get; internal set; }
    }
    public enum KeyCode { Escape }
    public static class Input {
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
    }
    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }
    public static class Application {
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        public static void Quit() => Engine.HasQuit = true;
    }
    public static class Random {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }
    public class WWW {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    /// <summary>
    /// Preferences kept in a file, one key and value a line, so that a second start sees what the first
    /// saved. The file is named by the PLAYERPREFS environment variable, else PlayerPrefs.txt.
    /// </summary>
    public static class PlayerPrefs {
        static string path;
        static Dictionary<string, string> values;
        static Dictionary<string, string> Values {
            get {
                string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
                if (file != path) {
                    path = file;
                    values = File.Exists(file) ? File.ReadLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }
        static void Set(string key, string value) {
            Values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        /// <summary>
        /// Unity returns defaultValue when the key holds another type. Here a key saved with
        /// SetString whose text is not an integer makes int.Parse throw.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => HasKey(key) ? int.Parse(values[key]) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static string GetString(string key) => Values.GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => Set(key, value);
    }

    /// <summary>
    /// The player loop: each frame advances the clock, calls Awake on every new behaviour, then Start,
    /// then Update on each active one, then runs the Invoke calls and tween completions that are due.
    /// </summary>
    public static class Engine {
        public const float FrameTime = 0.1f;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Call> Pending = new List<Call>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        public static bool HasQuit;
        internal record Call(float At, object Owner, string Name, Action Run);

        public static void Reset() {
            Objects.Clear();
            Behaviours.Clear();
            Pending.Clear();
            awoken.Clear();
            started.Clear();
            Time.time = 0;
            HasQuit = false;
        }
        public static void Schedule(float delay, object owner, string name, Action run) {
            Pending.Add(new Call(Time.time + delay, owner, name, run));
        }
        public static void Frame(params KeyCode[] keys) {
            Time.time += FrameTime;
            Input.Down.UnionWith(keys);
            // Unity sends Awake only to behaviours on active objects, and Start only to enabled
            // ones. These loops reach every new behaviour, inactive or disabled.
            foreach (MonoBehaviour behaviour in Behaviours.Except(awoken).ToList()) {
                awoken.Add(behaviour);
                Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Behaviours.Except(started).ToList()) {
                started.Add(behaviour);
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList()) {
                Send(behaviour, "Update");
            }
            foreach (Call call in Pending.Where(p => p.At <= Time.time).ToList()) {
                if (Pending.Remove(call)) {
                    call.Run();
                }
            }
            Input.Down.Clear();
        }
        /// <summary>Runs the frames of the given seconds, at least one.</summary>
        public static void Run(float seconds) {
            for (int a = Math.Max(1, (int)Math.Round(seconds / FrameTime)); a > 0 && !HasQuit; a--) {
                Frame();
            }
        }
        static void Send(MonoBehaviour behaviour, string message) {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }
}
