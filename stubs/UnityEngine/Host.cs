// Stand-in for the Unity engine's player loop, time, input, screen, preferences and application
// state (namespace UnityEngine). Host is the stand-in's own: example/ and tests call Host.Step once
// a frame. Time is the frames' time; nothing reads the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> pending = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        // One frame: Awake then Start of the components added since, Update of the enabled
        // components of active objects, then the coroutines.
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            Input.Advance();
            List<Component> starting = pending.Where(c => c && c.gameObject.activeInHierarchy).ToList();
            pending.RemoveAll(c => !c || starting.Contains(c));
            foreach (Component component in starting) Call(component, "Awake");
            foreach (Component component in starting) Call(component, "Start");
            foreach (Behaviour behaviour in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Behaviour>().ToList())
            {
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy) Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList()) coroutine.Step();
            coroutines.RemoveAll(c => c.done);
        }

        // Destroys the scene and clears time, input and preferences, for a new scene.
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToList()) Object.Destroy(gameObject);
            pending.Clear();
            coroutines.Clear();
            Time.timeScale = 1;
            Time.Advance(0);
            Input.mousePosition = Vector3.zero;
            Input.mouseButtonHeld = false;
            Input.touches = new Touch[0];
            Input.Advance();
            PlayerPrefs.DeleteAll();
            Random.InitState(0);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                if (method != null) return method;
            }
            return null;
        }

        private static void Call(Component component, string name)
        {
            MethodInfo method = FindMethod(component.GetType(), name);
            if (method == null || method.GetParameters().Length > 0) return;
            if (method.Invoke(component, null) is IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
        }
    }

    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private float waitLeft;
        internal bool done;

        // Runs to its first yield at once.
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Host.coroutines.Add(this);
            MoveNext();
        }

        private void MoveNext()
        {
            done = !routine.MoveNext();
            if (!done && routine.Current is WaitForSeconds wait) waitLeft = wait.seconds;
        }

        internal void Step()
        {
            if (done) return;
            // Only destruction of the owner ends a coroutine here, while Unity also stops a
            // behaviour's coroutines when its game object is deactivated.
            if (!owner) { done = true; return; }
            if (routine.Current is WaitForSeconds && (waitLeft -= Time.deltaTime) > 0) return;
            if (routine.Current is Coroutine inner && !inner.done) return;
            MoveNext();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            realtimeSinceStartup += seconds;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets mousePosition, mouseButtonHeld and touches; a press and a release count on the
    // frame where the held state changes.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButtonHeld;
        public static Touch[] touches = new Touch[0];
        private static bool down, up, held;

        internal static void Advance()
        {
            down = mouseButtonHeld && !held;
            up = !mouseButtonHeld && held;
            held = mouseButtonHeld;
        }

        /// <summary>
        /// Only button 0 is modelled: buttons 1 and 2 always read false, while Unity reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, while Unity's Screen.width and Screen.height report the actual display.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only and cleared by Host.Reset, while Unity's PlayerPrefs are saved to
        /// disk and persist between runs.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return values.TryGetValue(key, out object value) && value is int number ? number : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object value) && value is string text ? text : string.Empty; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    // The host sets both.
    public static class Application
    {
        public static string loadedLevelName = string.Empty;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class HideInInspector : Attribute { }
}
