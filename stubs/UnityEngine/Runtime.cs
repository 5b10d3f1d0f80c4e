// Stand-in for the rest of the Unity API that the scripts call (not Unity itself): time, input,
// screen, log, files, resources, camera, animator, rigidbody, box colliders and blank art. Nothing
// is rendered.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class WaitForFixedUpdate
    {
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// Read-only here and taken from Engine.FrameTime, unlike Unity, where it can be set and
        /// defaults to 0.02.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float realSeconds)
        {
            realtimeSinceStartup += realSeconds;
            deltaTime = realSeconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = time = realtimeSinceStartup = 0;
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>The host sets the axis and the touch; the scripts read them.</summary>
    public static class Input
    {
        static float axis;
        static float? touchX;

        public static void SetAxis(float value) { axis = value; }
        public static void SetTouch(float? x) { touchX = x; }

        public static float GetAxis(string axisName)
        {
            // In this stub only the name Horizontal reads the host's value and every other name
            // gives 0, unlike Unity, which reads each axis set up in its input manager and throws
            // for a name that is not set up.
            return axisName == "Horizontal" ? axis : 0f;
        }

        public static int touchCount { get { return touchX.HasValue ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            // Here the index is ignored and y is always half the screen height, unlike Unity,
            // which gives each touch its own position and throws for an index at or past
            // touchCount.
            return new Touch { position = new Vector2(touchX ?? 0, Screen.height / 2f) };
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 2160 in this stub, unlike Unity, which gives the device's screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 2160; } }
    }

    public static class Application
    {
        /// <summary>
        /// A settable field holding the working directory here, unlike Unity, whose read-only
        /// property gives a per-application data folder.
        /// </summary>
        public static string persistentDataPath = ".";
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing in this stub, while Unity vibrates a handheld device.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Material
    {
        public void SetTexture(string name, Texture value)
        {
        }
    }

    public class SkinnedMeshRenderer : Component
    {
        [NonSerialized] Material _material;

        public Material material
        {
            get { return _material ?? (_material = new Material()); }
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;

        public struct MainModule
        {
            public float duration;
        }

        public MainModule main { get { return new MainModule { duration = duration }; } }
    }

    public class AndroidJavaObject
    {
        /// <summary>No device here: the call does nothing.</summary>
        public void Call(string methodName, params object[] args)
        {
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>The host's hook: a prefab that Load finds by name.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefabs[path] = Engine.MakePrefab(prefab);
        }

        /// <summary>A TextAsset from Resources/PATH.json beside the program, or a registered prefab.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                return File.Exists(file) ? (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            }
            return prefabs.TryGetValue(path, out GameObject g) ? g as T : null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get { return Engine.Live<Camera>().Find(c => c.tag == "MainCamera"); }
        }

        /// <summary>A plain top-down mapping: x across the screen, z up it, 100 pixels a unit.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) * 100f, Screen.height / 4f + (p.z - c.z + p.y) * 100f, p.z - c.z);
        }
    }

    /// <summary>The stand-in's state table for an animator: an integer parameter's value to a state, a trigger to a timed state.</summary>
    public class AnimatorController
    {
        public string parameter;
        public Dictionary<int, string> states = new Dictionary<int, string>();
        public Dictionary<string, (string state, float length)> triggers = new Dictionary<string, (string, float)>();
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class Animator : Behaviour
    {
        public AnimatorController controller;
        public float speed = 1f;
        [NonSerialized] Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] string triggered;
        [NonSerialized] float remaining;

        public void SetInteger(string name, int value) { ints[name] = value; }

        public int GetInteger(string name)
        {
            return ints.TryGetValue(name, out int v) ? v : 0;
        }

        public void SetTrigger(string name)
        {
            if (controller != null && controller.triggers.TryGetValue(name, out var t))
            {
                triggered = t.state;
                remaining = t.length;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state = triggered;
            if (state == null && controller != null && controller.parameter != null)
                controller.states.TryGetValue(GetInteger(controller.parameter), out state);
            return new AnimatorStateInfo { state = state };
        }

        internal void Advance(float dt)
        {
            if (triggered != null && enabled)
            {
                remaining -= dt * speed;
                if (remaining <= 0)
                    triggered = null;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb)
                        return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        /// <summary>The world box from the position and the scale; rotation is not applied.</summary>
        internal bool Overlaps(BoxCollider other)
        {
            Vector3 s1 = transform.lossyScale, s2 = other.transform.lossyScale;
            Vector3 c1 = transform.position + Vector3.Scale(center, s1), c2 = other.transform.position + Vector3.Scale(other.center, s2);
            Vector3 h1 = Vector3.Scale(size, s1) / 2, h2 = Vector3.Scale(other.size, s2) / 2;
            return Math.Abs(c1.x - c2.x) <= Math.Abs(h1.x) + Math.Abs(h2.x)
                && Math.Abs(c1.y - c2.y) <= Math.Abs(h1.y) + Math.Abs(h2.y)
                && Math.Abs(c1.z - c2.z) <= Math.Abs(h1.z) + Math.Abs(h2.z);
        }
    }
}
