// Stand-in for the Unity engine (not Unity itself): its value types, time, input and logging, with
// only the members the game's scripts call and the start needs.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>Equal within Unity's tolerance: closer than 1e-5.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        /// <summary>
        /// Every Vector3 hashes to 0 in this stub, unlike Unity, which hashes its components; equal
        /// vectors still share a hash.
        /// </summary>
        public override int GetHashCode() => 0;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Max(0, Mathf.Min(1, t));
            return a + (b - a) * t;
        }
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d * (maxDistanceDelta / m);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Only Euler angles are stored, and this stub never builds or applies a real rotation,
        /// unlike Unity's Quaternion, which holds x, y, z and w.
        /// </summary>
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => 0;
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>The int max is excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        /// <summary>
        /// This never returns max exactly, while Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape, Mouse0 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>
    /// What the host set for this frame: the pointer in screen pixels, button 0 (which KeyCode.Mouse0
    /// mirrors), Escape, and, while pressed, the one touch a phone would report.
    /// </summary>
    public static class Input
    {
        static Vector3 position, lastPosition;
        static bool held, down, up, escape;

        public static Vector3 mousePosition => position;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 ? held : escape;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 ? down : escape;
        /// <summary>
        /// Releasing Escape never reports true here, unlike Unity, which reports the key's release.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 && up;
        public static int touchCount => held || up ? 1 : 0;
        public static Touch GetTouch(int index) => new Touch
        {
            phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : position != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary
        };

        internal static void Set(Vector3 screen, bool pressed, bool escapeKey)
        {
            position = screen;
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
            escape = escapeKey;
        }

        internal static void EndFrame()
        {
            down = up = escape = false;
            lastPosition = position;
        }
    }

    /// <summary>print and Debug output go to standard error, the log.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// This only sets a flag for the host to read, where Unity would close the player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Placeholder: the scripts import this namespace and call nothing in it.</summary>
    public static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Placeholder: the scripts import this namespace and call nothing in it.</summary>
    public interface ILocalUser { }
}
