// Stand-in for the Unity engine, which can't be had here: only the members that the mod, the game's
// stand-in and the host call. It has no physics, rendering or input device. The host sets spins in place
// of physics, runs frames with Engine.Frame, reads the settings window as text and types into it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // Takes a GameObject, which leaves the scene with its components.
        public static void Destroy(Object obj)
        {
            var gameObject = (GameObject)obj;
            GameObject.live.Remove(gameObject);
            foreach (var component in gameObject.components) component.destroyed = true;
            gameObject.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() => GameObject.live.SelectMany(g => g.components.OfType<T>()).ToArray();

        // Kept objects outlive SceneManager.LoadScene, as BepInEx keeps its plugin object.
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public override string ToString() => $"{name} ({GetType().FullName})";
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            live.Add(this);
        }

        // As Unity does, the new component's Awake runs here, private or not.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        GameObject owner;

        // As in Unity, a destroyed component throws when used.
        public GameObject gameObject { get => destroyed ? throw new MissingReferenceException($"The {GetType().Name} has been destroyed") : owner; internal set => owner = value; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }

        // The direct child of that name, or null.
        public Transform Find(string n) => GameObject.live.FirstOrDefault(g => g.transform.parent == this && g.name == n)?.transform;
    }

    public class MonoBehaviour : Component
    {
        // The routine runs to its first yield at once; Engine.Frame resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The engine's frame, for the host and tests in place of Unity's player loop.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        public static float time { get; private set; }

        // Advances the clock, resumes each coroutine whose wait is over, then calls OnGUI on each live behaviour.
        public static void Frame(float deltaTime)
        {
            time += deltaTime;
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.wakeAt <= time && coroutines.Contains(coroutine)) Resume(coroutine);
            }
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>()) Call(behaviour, "OnGUI");
        }

        internal static void Resume(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            if (!coroutine.routine.MoveNext()) return;
            coroutine.wakeAt = time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0f);
            coroutines.Add(coroutine);
        }

        internal static void Call(Component component, string message) =>
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public Vector3 angularVelocity { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
    }

    public enum RigidbodyInterpolation { None, Interpolate }
    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class FixedJoint : Joint { }

    public class ConfigurableJoint : Joint
    {
        public JointDrive angularXDrive { get; set; }
        public JointDrive angularYZDrive { get; set; }
    }

    public struct JointDrive
    {
        public float positionSpring { get; set; }
        public float positionDamper { get; set; }
        public float maximumForce { get; set; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float sqrMagnitude => x * x + y * y + z * z;
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    /// <summary>
    /// IMGUI draws nothing here. The last frame's window is kept as text: its title and place, then each
    /// label with the text of the field beside it. The host types into a field and drags the window with
    /// Type and Drag, which take effect on the next frame.
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; } = new GUISkin();
        public static string window { get; private set; } = "";

        static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        static List<string> fields = new List<string>(), drawnFields;
        static StringBuilder drawing;
        static string label;
        static Rect drawnRect;
        static (float x, float y, float dx, float dy)? drag;

        // Types text into the field beside the label of that name (its colon left off); false when there is none.
        public static bool Type(string field, string text)
        {
            if (!fields.Contains(field)) return false;
            typed[field] = text;
            return true;
        }

        // Presses at (x, y) inside the window and moves by (dx, dy).
        public static void Drag(float x, float y, float dx, float dy) => drag = (x, y, dx, dy);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            drawnRect = clientRect;
            drawing = new StringBuilder($"{text} at {clientRect.x},{clientRect.y}\n");
            drawnFields = new List<string>();
            func(id);
            (window, fields, drag) = (drawing.ToString(), drawnFields, null);
            return drawnRect;
        }

        public static void Box(Rect position, GUIContent content, GUIStyle style) { }

        public static void Label(Rect position, string text) => label = text;

        public static string TextField(Rect position, string text, int maxLength)
        {
            var field = label.TrimEnd(':');
            if (typed.Remove(field, out var input)) text = input.Length > maxLength ? input.Substring(0, maxLength) : input;
            drawnFields.Add(field);
            drawing.AppendLine($"{label} {text}");
            return text;
        }

        public static void DragWindow(Rect position)
        {
            if (drag is var (x, y, dx, dy) && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height)
            {
                drawnRect.x += dx;
                drawnRect.y += dy;
            }
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { normal.background = other.normal.background; }
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Texture2D : Object
    {
        // How many textures were made, each of them a native texture that stays until destroyed.
        public static int made { get; private set; }

        readonly Color[] pixels;
        public Texture2D(int width, int height) { pixels = new Color[width * height]; made++; }
        public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);
        public void Apply() { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Drops the objects not kept with DontDestroyOnLoad, and their coroutines, then raises sceneLoaded.
        public static void LoadScene(string sceneName)
        {
            GameObject.live.RemoveAll(g => !g.kept);
            Engine.coroutines.RemoveAll(c => !GameObject.live.Contains(c.owner.gameObject));
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
