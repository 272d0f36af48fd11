// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.UI): only the members
// the game's scripts call, with Unity's meaning. Nothing is drawn or played: art is a blank
// placeholder with a name. Engine, at the end, is the part the host and the tests drive: it loads a
// scene through a builder the host registers, runs frames, presses keys and resets everything.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Unity, given a component, clones that component's whole GameObject and returns the
            // copied component. This stub casts to GameObject, so a component original throws
            // InvalidCastException. The rotation is ignored.
            GameObject copy = ((GameObject)original).Copy(original.name + "(Clone)");
            copy.transform.position = position;
            return copy;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.kept.Add(target as GameObject ?? ((Component)target).gameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            // A new GameObject gets a RectTransform here, where Unity gives a plain Transform to
            // anything outside UI.
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject { get { return this; } }

        public static GameObject Find(string name)
        {
            // Unity's Find reads a name containing '/' as a hierarchy path and skips inactive
            // objects. This stub compares whole names only and has no inactive state.
            foreach (GameObject go in Engine.objects)
                if (go.name == name && !go.destroyed)
                    return go;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            // Unity calls Awake before AddComponent returns when the object is active. Here Awake
            // and Start both wait in Engine.fresh until the next StartFresh, at a frame or a scene
            // load.
            if (component is MonoBehaviour behaviour)
                Engine.fresh.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return null;
        }

        internal GameObject Copy(string copyName)
        {
            GameObject copy = new GameObject(copyName);
            copy.components.Clear();
            foreach (Component c in components)
            {
                Component own = c.CopyFor(copy);
                copy.components.Add(own);
                if (own is Transform t)
                    copy.transform = t;
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(child.gameObject.name).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CopyFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { due = Engine.time + time, target = this, method = methodName });
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
                if (child.gameObject.name == name)
                    return child;
            return null;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            // worldPositionStays is ignored and position is left unchanged. Unity keeps the world
            // position when it is true and the local position when it is false.
            if (parent != null)
                parent.children.Remove(this);
            parent = newParent;
            newParent.children.Add(this);
            if (!newParent.gameObject.inScene)
                Engine.LeaveScene(gameObject);
        }

        internal override Component CopyFor(GameObject owner)
        {
            Transform copy = (Transform)base.CopyFor(owner);
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Camera : Component
    {
        public static Camera main
        {
            get
            {
                // Unity returns the first enabled camera tagged MainCamera. This stub returns the
                // Camera of the first live object that has one and checks no tag.
                foreach (GameObject go in Engine.objects)
                    if (!go.destroyed && go.GetComponent<Camera>() != null)
                        return go.GetComponent<Camera>();
                return null;
            }
        }
    }

    public class Animator : Component
    {
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored, and the sprite carries only the texture's name.
            return new Sprite { name = texture.name };
        }
    }

    public class AudioSource : Component
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // This stub only logs the clip's name; position and volume are ignored and nothing
            // plays.
            Engine.Write("[sound] " + clip.name);
        }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };

        public bool isDone;
        public string error;
        public Texture2D texture;

        public WWW(string url)
        {
            // Unity's WWW downloads in the background and is polled through isDone. This
            // constructor blocks until the download ends or fails on the two-second timeout, so
            // isDone is already true. The bytes are not decoded, and the texture carries only the
            // URL as its name.
            try
            {
                client.GetByteArrayAsync(url).GetAwaiter().GetResult();
                texture = new Texture2D { name = url };
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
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
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.key == key;
        }
    }

    public static class Time
    {
        public static float time { get { return Engine.time; } }

        public static float realtimeSinceStartup { get { return (float)Engine.clock.Elapsed.TotalSeconds; } }
    }

    public static class Random
    {
        public static int Range(int min, int max)
        {
            return Engine.random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Write("[log] " + message);
        }
    }

    public static class PlayerPrefs
    {
        public static string GetString(string key)
        {
            // Values live only in Engine.prefs for this process and Engine.Reset clears them,
            // while Unity's PlayerPrefs persist between runs.
            return Engine.prefs.TryGetValue(key, out object value) ? value as string ?? "" : "";
        }

        public static void SetString(string key, string value)
        {
            Engine.prefs[key] = value;
        }

        public static int GetInt(string key)
        {
            return Engine.prefs.TryGetValue(key, out object value) && value is int number ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            Engine.prefs[key] = value;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get { return Engine.level; } }

        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    /// <summary>
    /// What Unity itself does around the scripts: scenes, frames, Awake/Start/Update, Invoke, keys.
    /// </summary>
    public static class Engine
    {
        internal class Invocation
        {
            public float due;
            public MonoBehaviour target;
            public string method;
            public Action action;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static List<MonoBehaviour> fresh = new List<MonoBehaviour>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pendingLevel;
        internal static string level = "";
        internal static float time;
        internal static KeyCode? key;
        internal static bool quit;
        internal static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static System.Random random = new System.Random();
        public static readonly List<string> log = new List<string>();

        public static bool quitRequested { get { return quit; } }

        /// <summary>Every live object: the loaded scene's and the kept ones, children included.</summary>
        public static List<GameObject> Objects()
        {
            return objects.FindAll(go => !go.destroyed);
        }

        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>An object outside the scene, to be copied with Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            LeaveScene(prefab);
            return prefab;
        }

        public static void Load(string name)
        {
            pendingLevel = name;
            LoadPending();
        }

        public static void PressKey(KeyCode pressed)
        {
            key = pressed;
        }

        /// <summary>One frame: Start of new behaviours, Update, due invokes, then a pending scene load.</summary>
        public static void Frame(float seconds)
        {
            StartFresh();
            time += seconds;
            // Every MonoBehaviour on a live object gets Update, because this stub has no enabled
            // or active state by which Unity would skip one.
            foreach (GameObject go in Objects())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour behaviour && !go.destroyed)
                        Call(behaviour, "Update");
            key = null;
            while (true)
            {
                Invocation next = null;
                foreach (Invocation call in invokes)
                    if (call.due <= time && (next == null || call.due < next.due))
                        next = call;
                if (next == null)
                    break;
                invokes.Remove(next);
                if (next.action != null)
                    next.action();
                else if (!next.target.gameObject.destroyed)
                    Call(next.target, next.method);
            }
            LoadPending();
        }

        public static void Reset()
        {
            objects.Clear();
            kept.Clear();
            fresh.Clear();
            invokes.Clear();
            prefs.Clear();
            builders.Clear();
            log.Clear();
            pendingLevel = null;
            level = "";
            time = 0;
            key = null;
            quit = false;
            random = new System.Random();
            UnityEngine.Advertisements.Advertisement.Reset();
            Facebook.Unity.FB.Reset();
            OneSignal.Reset();
            Soomla.Store.StoreEvents.Reset();
        }

        internal static void Later(Action action)
        {
            invokes.Add(new Invocation { due = time, action = action });
        }

        internal static void Write(string line)
        {
            log.Add(line);
            Console.WriteLine(line);
        }

        internal static void LeaveScene(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
                LeaveScene(child.gameObject);
        }

        static void LoadPending()
        {
            if (pendingLevel == null)
                return;
            string name = pendingLevel;
            pendingLevel = null;
            StartFresh();
            HashSet<GameObject> keep = new HashSet<GameObject>();
            foreach (GameObject go in kept)
                KeepTree(go, keep);
            foreach (GameObject go in objects)
                if (!keep.Contains(go))
                    go.destroyed = true;
            objects.RemoveAll(go => go.destroyed);
            fresh.RemoveAll(b => b.gameObject.destroyed);
            invokes.RemoveAll(call => call.target != null && call.target.gameObject.destroyed);
            level = name;
            builders[name]();
            StartFresh();
        }

        static void KeepTree(GameObject go, HashSet<GameObject> keep)
        {
            keep.Add(go);
            foreach (Transform child in go.transform.children)
                KeepTree(child.gameObject, keep);
        }

        static void StartFresh()
        {
            List<MonoBehaviour> starting = new List<MonoBehaviour>(fresh);
            fresh.Clear();
            foreach (MonoBehaviour behaviour in starting)
                Call(behaviour, "Awake");
            foreach (MonoBehaviour behaviour in starting)
                if (!behaviour.gameObject.destroyed)
                    Call(behaviour, "Start");
        }

        static void Call(MonoBehaviour target, string method)
        {
            MethodInfo info = target.GetType().GetMethod(method,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info == null)
                return;
            try
            {
                info.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Write("[exception] " + e.InnerException);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Component
    {
        public string text = "";
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class Button : Component
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override Component CopyFor(GameObject owner)
        {
            Button copy = (Button)base.CopyFor(owner);
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}
