// Stand-in for the Unity engine (not Unity itself): camera, 2D colliders and raycasts, renderers,
// sound, resources and PlayerPrefs, with only the members the game's scripts call and the start
// needs. Nothing is drawn or played; colliders are axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera on an 800×480 screen; main is the one tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public const int pixelWidth = 800, pixelHeight = 480;
        static Camera cached;
        public static Camera main
        {
            get
            {
                if (cached == null || !cached.gameObject.IsLive)
                    cached = Engine.objects.Where(g => g.tag == "MainCamera" && g.IsLive).Select(g => g.GetComponent<Camera>()).FirstOrDefault();
                return cached;
            }
        }

        float HalfWidth => orthographicSize * pixelWidth / pixelHeight;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth * 2 - 1) * HalfWidth, c.y + (p.y / pixelHeight * 2 - 1) * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * pixelWidth, ((p.y - c.y) / orthographicSize + 1) / 2 * pixelHeight, p.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        Vector3 Center => transform.position + (Vector3)offset;
        internal bool Contains(Vector2 p) => Math.Abs(p.x - Center.x) <= size.x / 2 && Math.Abs(p.y - Center.y) <= size.y / 2;
        internal bool Overlaps(Collider2D o) =>
            Math.Abs(Center.x - o.Center.x) < (size.x + o.size.x) / 2 && Math.Abs(Center.y - o.Center.y) < (size.y + o.size.y) / 2;
        /// <summary>True while it overlaps an enabled, non-trigger collider on one of the layers.</summary>
        public bool IsTouchingLayers(int layerMask) => Engine.Touches(this, layerMask);
    }

    public class BoxCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        /// <summary>A zero-length ray is a point test: the enabled collider under it, nearest the camera.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new RaycastHit2D { collider = Engine.ColliderAt(origin, layerMask) };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName;
        public int sortingOrder;
    }

    /// <summary>Play remembers the state it was asked for.</summary>
    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public void PlayOneShot(AudioClip clip) { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public RenderMode renderMode;
    }

    /// <summary>
    /// Prefabs the start registers under their paths, text files shipped in the Resources folder
    /// beside the program, and a blank placeholder sprite for any image path (the art is missing).
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return prefabs.TryGetValue(path, out GameObject g) ? (T)(Object)g : null;
            if (typeof(T) == typeof(Sprite))
            {
                if (!sprites.TryGetValue(path, out Sprite s)) sprites[path] = s = new Sprite { name = path.Substring(path.LastIndexOf('/') + 1) };
                return (T)(Object)s;
            }
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            return file == null ? null : (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            prefabs.Where(p => p.Key.StartsWith(path + "/")).Select(p => p.Value).OfType<T>().ToArray();
    }

    /// <summary>
    /// Kept in a plain text file, one "key TAB int|float|string TAB value" line a key, read when the
    /// start opens it and written on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        internal static void Open(string file)
        {
            values.Clear();
            path = file;
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split('\t', 3);
                if (p.Length < 3) continue;
                values[p[0]] = p[1] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[1] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
            }
        }

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : string.Empty;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value ?? string.Empty;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string")
                + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
