// Stand-in for the Unity engine (not Unity itself): the object model, the messages a scene's
// behaviours receive each frame, coroutines and Instantiate/Destroy, with only the members the
// game's scripts call and the start needs to build and drive a scene. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be instantiated here; passing a component throws an invalid cast,
        /// while Unity would clone that component's object and return the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);
        /// <summary>
        /// Only GameObjects can be destroyed here; passing a component throws an invalid cast,
        /// where Unity would remove just that component. Removal waits for the end of the frame, as
        /// in Unity.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add((GameObject)obj);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, isAsset;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsLive
        {
            get
            {
                Transform root = transform;
                while (root.parent is object) root = root.parent;
                return Engine.live && !destroyed && !root.gameObject.isAsset && activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> before = Subtree().Where(g => g.IsLive).ToList();
            active = value;
            List<GameObject> after = Subtree().Where(g => g.IsLive).ToList();
            foreach (GameObject g in before.Except(after)) Engine.Disable(g);
            foreach (GameObject g in after.Except(before)) Engine.Activate(g);
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Subtree()) yield return g;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Subtree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        /// <summary>As Unity's serializer leaves them, public lists and arrays start empty and strings "".</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { go = this };
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.GetValue(c) == null && f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
                else if (f.GetValue(c) == null && f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.GetValue(c) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            return c;
        }
        public bool CompareTag(string t) => tag == t;
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.IsLive);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public bool CompareTag(string t) => go.CompareTag(t);
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// World position is the parent's position plus the local offset, with no parent rotation
        /// or scale applied, unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT is null ? value : value - parentT.position;
        }
        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 world = position;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = world;
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        /// <summary>
        /// The Space argument is ignored and the move is always in world axes, while Unity moves
        /// along the object's own axes for Space.Self.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo) => position += translation;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal int stepFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// The host's side of the stand-in: it loads the scene the start built, runs frames (physics
    /// triggers, mouse messages, Start, Update, coroutines, LateUpdate, then destruction), and sends
    /// the quit and pause messages. Exceptions in scripts are logged and the frame goes on, as in
    /// Unity; they are kept in errors.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool live;
        static int frame;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static GameObject mouseTarget;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static readonly List<string> errors = new List<string>();
        public static bool quitRequested;
        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => g.IsLive).ToList();

        /// <summary>Empties the scene, the prefabs, PlayerPrefs, input and time, for a new scene.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); errors.Clear();
            touching.Clear(); live = false; frame = 0; quitRequested = false; mouseTarget = null;
            Resources.prefabs.Clear();
            PlayerPrefs.Open(null);
            Time.time = 0;
            Input.Set(Vector3.zero, false, false);
        }

        public static void AddPrefab(string path, GameObject prefab)
        {
            prefab.isAsset = true;
            Resources.prefabs[path] = prefab;
        }

        public static void OpenPrefs(string path) => PlayerPrefs.Open(path);

        /// <summary>Makes the built scene live: Awake and OnEnable for every active object, in order.</summary>
        public static void LoadScene()
        {
            live = true;
            foreach (GameObject g in objects.ToList())
                if (g.IsLive) Activate(g);
        }

        /// <summary>Sets the pointer (in screen pixels) and the buttons for the next frame.</summary>
        public static void Pointer(Vector3 screen, bool pressed, bool escape = false) => Input.Set(screen, pressed, escape);

        public static void Frame()
        {
            frame++;
            // Each frame advances game time by exactly 1/30 s, whatever real time passed, and
            // FixedUpdate is never called, unlike Unity.
            Time.deltaTime = 1f / 30;
            Time.time += Time.deltaTime;
            Triggers();
            Mouse();
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => !b.started))
            {
                if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
            }
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => b.started)) if (Live(b)) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!coroutines.Contains(c)) continue;
                if (!c.owner.gameObject.IsLive) coroutines.Remove(c);
                else if (frame > c.stepFrame && Time.time >= c.resumeAt - 0.0001f) Step(c);
            }
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => b.started)) if (Live(b)) Send(b, "LateUpdate");
            foreach (GameObject g in destroyQueue.ToList()) DestroyNow(g);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        /// <summary>Every active behaviour gets OnApplicationQuit, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Pause()
        {
            foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "OnApplicationPause", true);
            foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "OnApplicationPause", false);
        }

        /// <summary>Runs a handler as Unity's event system would: an exception is logged, not thrown.</summary>
        public static void Call(Action handler)
        {
            try { handler(); }
            catch (Exception e) { Log(e); }
        }

        static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.IsLive;

        static List<MonoBehaviour> LiveBehaviours() =>
            objects.Where(g => g.IsLive).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        internal static void Activate(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b.enabled && g.IsLive) Send(b, "OnEnable");
            }
        }

        internal static void Disable(GameObject g)
        {
            coroutines.RemoveAll(c => c.owner.gameObject == g);
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList()) Send(b, "OnDisable");
        }

        /// <summary>
        /// OnDestroy is never sent here, though Unity calls it on each behaviour of a destroyed
        /// object.
        /// </summary>
        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (GameObject d in g.Subtree().ToList())
            {
                if (d.IsLive) Disable(d);
                coroutines.RemoveAll(c => c.owner.gameObject == d);
                d.destroyed = true;
                foreach (Component c in d.components) c.destroyed = true;
                objects.Remove(d);
            }
            g.transform.parentT?.children.Remove(g.transform);
        }

        internal static void Step(Coroutine c)
        {
            c.stepFrame = frame;
            try
            {
                if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            }
            catch (Exception e) { coroutines.Remove(c); Log(e); return; }
            // Any yielded value other than WaitForSeconds, including another Coroutine, waits only
            // one frame here; Unity would wait for that coroutine to finish.
            c.resumeAt = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        /// <summary>Calls the message on the most derived class that declares it, private or public.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        static void Log(Exception e)
        {
            errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        static IEnumerable<Collider2D> LiveColliders() =>
            objects.Where(g => g.IsLive).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>The collider under a world point on a layer in the mask, nearest the camera.</summary>
        internal static Collider2D ColliderAt(Vector2 point, int layerMask) =>
            LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(point))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();

        internal static bool Touches(Collider2D self, int layerMask) =>
            LiveColliders().Any(c => c != self && !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(self));

        static void Triggers()
        {
            List<Collider2D> all = LiveColliders().ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            // Neither side needs a Rigidbody2D here, whereas Unity sends trigger messages only
            // when at least one of the two has one; OnCollision messages for non-trigger pairs are
            // never sent.
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].Overlaps(all[j]))
                        now.Add((all[i], all[j]));
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)).ToList()) Contact(a, b, "OnTriggerExit2D");
            foreach ((Collider2D a, Collider2D b) in now) Contact(a, b, touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            touching = now;
        }

        static void Contact(Collider2D a, Collider2D b, string message)
        {
            foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (Live(m)) Send(m, message, b);
            foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (Live(m)) Send(m, message, a);
        }

        /// <summary>
        /// OnMouseDown to the nearest collider under the pointer (the Ignore Raycast layer 2 left out)
        /// when the button goes down, OnMouseDrag to it while held, OnMouseUp on release, OnMouseOver
        /// to whatever is under the pointer each frame.
        /// </summary>
        static void Mouse()
        {
            // OnMouseEnter, OnMouseExit and OnMouseUpAsButton are never sent here, though Unity
            // sends them.
            if (Camera.main == null) return;
            Collider2D hit = ColliderAt(Camera.main.ScreenToWorldPoint(Input.mousePosition), ~(1 << 2));
            if (Input.GetMouseButtonDown(0))
            {
                mouseTarget = hit?.gameObject;
                SendAll(mouseTarget, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0) && mouseTarget != null) SendAll(mouseTarget, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                SendAll(mouseTarget, "OnMouseUp");
                mouseTarget = null;
            }
            if (hit != null) SendAll(hit.gameObject, "OnMouseOver");
        }

        static void SendAll(GameObject g, string message)
        {
            if (g == null || !g.IsLive) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) if (Live(b)) Send(b, message);
        }

        /// <summary>
        /// A copy of the object with its children and components: public fields are copied, lists and
        /// arrays as new ones, references inside the copied hierarchy point at the copies; everything
        /// else starts at its default.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(original, map);
            copy.transform.localPosition = original.transform.position;
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform))
                    foreach (FieldInfo f in src.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        if (!f.IsInitOnly) f.SetValue(pair.Value, Remap(f.GetValue(src), map));
            copy.name = original.name + "(Clone)";
            foreach (GameObject g in copy.Subtree().ToList()) if (g.IsLive) Activate(g);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case Array array:
                    Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) a.SetValue(Remap(array.GetValue(i), map), i);
                    return a;
                case IList list:
                    IList l = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) l.Add(Remap(item, map));
                    return l;
                // Any other reference, such as a public Dictionary or a plain class instance, is
                // shared with the original here. Unity would give the copy its own: a serialized
                // class is deep-copied, and a field Unity does not serialize keeps the copy's
                // initializer value.
                default: return value;
            }
        }
    }
}
