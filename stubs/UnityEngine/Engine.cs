// Stand-in for the Unity engine: the player loop that runs the game's scripts the way Unity does.
// Scenes registered by the host, the lifecycle messages (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable,
// OnTriggerEnter2D, OnApplicationQuit), frames of 0.02 s, coroutines, the 2D physics step, Instantiate and Destroy,
// and the host's blank-scene helper. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<Animator> animatorsWithEvents = new HashSet<Animator>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static int requestedScene = -1;
        private static bool loading;

        public static int frameCount { get; private set; }

        public static bool QuitRequested { get; private set; }

        /// <summary>Errors logged by Debug or by scripts that threw during a frame.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>The scene's objects, in scene order.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        /// <summary>Destroys the current scene's objects, builds the scene registered under index, then wakes its objects.</summary>
        public static void LoadScene(int index)
        {
            foreach (var go in objects) Kill(go);
            objects.Clear(); pendingStart.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            updaters.Clear(); bodies.Clear(); colliders.Clear(); contacts.Clear(); animatorsWithEvents.Clear();
            QuitRequested = false;
            loading = true;
            try { scenes[index](); }
            finally { loading = false; }
            foreach (var go in objects.ToList())
                if (go.activeInHierarchy) Wake(go);
        }

        public static void Frame()
        {
            frameCount++;
            while (pendingStart.Count > 0)
            {
                var starting = pendingStart.ToList();
                pendingStart.Clear();
                foreach (var mb in starting)
                {
                    if (mb.destroyed || mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here. In Unity they run
            // on their own fixed clock, zero or more times per frame.
            Broadcast("FixedUpdate");
            PhysicsStep();
            Broadcast("Update");
            foreach (var animator in animatorsWithEvents.ToList())
                if (!animator.destroyed && animator.gameObject.activeInHierarchy) Guard(animator.CheckEvents);
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed || c.lastFrame == frameCount || c.resumeAt > Time.time + 1e-4f) continue;
                if (!c.owner.gameObject.activeInHierarchy) c.done = true;
                else Advance(c);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            Input.EndFrame();
            var destroying = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (var obj in destroying) DestroyNow(obj);
            if (destroying.Count > 0) objects.RemoveAll(go => go.destroyed);
            if (requestedScene >= 0)
            {
                int index = requestedScene;
                requestedScene = -1;
                LoadScene(index);
            }
        }

        /// <summary>Lets game time pass, one frame per 0.02 s.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.step);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy) SendToObject(go, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        internal static AsyncOperation RequestScene(int index)
        {
            requestedScene = index;
            return new AsyncOperation();
        }

        /// <summary>The first component of type T on an active object, in scene order.</summary>
        public static T FindFirst<T>() where T : class
        {
            foreach (var go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        // Lifecycle

        internal static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
            foreach (var c in go.components) Track(c);
        }

        private static void Track(Component c)
        {
            if (c is MonoBehaviour mb && (Find(mb.GetType(), "Update", 0) != null || Find(mb.GetType(), "FixedUpdate", 0) != null)) updaters.Add(mb);
            if (c is Rigidbody2D rb) bodies.Add(rb);
            if (c is Collider2D col) colliders.Add(col);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!c.go.live) return;
            Track(c);
            if (c is MonoBehaviour mb && !loading && c.go.activeInHierarchy) WakeBehaviour(mb);
        }

        internal static void OnActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var g in Subtree(go).ToList())
            {
                if (!g.live) continue;
                if (nowActive)
                {
                    if (!loading && g.activeInHierarchy) Wake(g);
                }
                else
                {
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        StopCoroutines(mb);
                        if (mb.enableSent)
                        {
                            mb.enableSent = false;
                            Send(mb, "OnDisable");
                        }
                    }
                }
            }
        }

        private static void Wake(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) WakeBehaviour(mb);
        }

        private static void WakeBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable");
            }
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        // Messages

        private static MethodInfo Find(Type type, string name, int argc)
        {
            if (messages.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                if (found != null) break;
            }
            return messages[(type, name, argc)] = found;
        }

        private static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var method = Find(mb.GetType(), name, args.Length);
            if (method == null) return;
            Guard(() =>
            {
                try
                {
                    if (method.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
                }
                catch (TargetInvocationException e) { throw e.InnerException; }
            });
        }

        private static void SendToObject(GameObject go, string name, params object[] args)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Send(mb, name, args);
        }

        private static void Broadcast(string name)
        {
            foreach (var mb in updaters.ToList())
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, name);
            updaters.RemoveAll(mb => mb.destroyed);
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            c.lastFrame = frameCount;
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more)
            {
                c.done = true;
                return;
            }
            // Only WaitForSeconds delays a coroutine; any other yielded value, including a nested
            // IEnumerator or a Coroutine, resumes it next frame. Unity instead waits for a yielded
            // coroutine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines)
                if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        // 2D physics

        private static void PhysicsStep()
        {
            float dt = Time.fixedDeltaTime;
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            foreach (var rb in bodies)
            {
                if (!rb.gameObject.activeInHierarchy) continue;
                rb.velocity += new Vector2(0f, -9.81f * rb.gravityScale * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            var active = colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            foreach (var a in active)
            {
                // Every box overlap that involves at least one object with a Rigidbody2D is
                // reported as OnTriggerEnter2D, and nothing is pushed apart. Unity sends this
                // message only when one of the colliders is a trigger, and otherwise resolves a
                // solid collision.
                if (a.GetComponent<Rigidbody2D>() == null) continue;
                foreach (var b in active)
                {
                    if (b.gameObject == a.gameObject || !a.Overlaps(b)) continue;
                    var pair = colliders.IndexOf(a) < colliders.IndexOf(b) ? (a, b) : (b, a);
                    if (now.Add(pair) && !contacts.Contains(pair)) entered.Add(pair);
                }
            }
            // Only entering is reported. No OnTriggerStay2D or OnTriggerExit2D is ever sent,
            // unlike Unity.
            contacts = now;
            foreach (var (a, b) in entered)
            {
                if (a.destroyed || b.destroyed) continue;
                SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                SendToObject(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        // Instantiate and Destroy

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, bool setPosition, Quaternion rotation = default) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A copied non-GameObject asset is a fresh blank instance with only its name set.
                // Unity copies the asset's serialized data.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.parentTransform = parent;
                parent.children.Add(clone.transform);
            }
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            if (setPosition)
            {
                clone.transform.position = position.Value;
                clone.transform.localRotation = rotation;
            }
            var all = Subtree(clone).ToList();
            foreach (var go in all)
            {
                go.isAsset = false;
                Register(go);
            }
            if (!loading)
                foreach (var go in all)
                    if (!go.destroyed && go.activeInHierarchy) Wake(go);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true);
            go.SetActiveQuiet(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Only public, non-readonly fields are copied, and values other than engine objects
            // and one-dimensional arrays are shared with the original. Unity also copies private
            // [SerializeField] fields and makes new copies of serialized lists and classes.
            foreach (var f in to.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array && array.Rank == 1)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                Kill(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            else obj.destroyed = true;
        }

        private static void Kill(GameObject go)
        {
            foreach (var g in Subtree(go))
            {
                // Objects and components are only marked destroyed; no OnDisable or OnDestroy is
                // sent. In Unity, enabled behaviours get OnDisable and all behaviours get
                // OnDestroy, and this path is also used when a scene is unloaded.
                g.destroyed = true;
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
        }

        // The blank-scene helper

        /// <summary>A child object of parent, named name (a prefab's child when parent is a prefab).</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name, parent.isAsset);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>A prefab: an object outside the scene, that Instantiate copies.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, true);

        /// <summary>
        /// Fills each null public field of owner whose type is GameObject, a component type or an asset, and each null
        /// element of such an array that already has a length, with a blank placeholder: a child object named
        /// "owner's path/field" ("field[i]" for elements) holding that component. Project components placed so are filled too.
        /// </summary>
        public static void FillBlanks(Component owner)
        {
            foreach (var f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType.IsArray)
                {
                    var elementType = f.FieldType.GetElementType();
                    if (!(f.GetValue(owner) is Array array) || array.Rank != 1 || !Fillable(elementType)) continue;
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) as Object == null) array.SetValue(Placeholder(owner.gameObject, f.Name + "[" + i + "]", elementType), i);
                }
                else if (Fillable(f.FieldType) && f.GetValue(owner) as Object == null)
                    f.SetValue(owner, Placeholder(owner.gameObject, f.Name, f.FieldType));
            }
        }

        private static bool Fillable(Type t)
            => t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(Material) || t == typeof(AudioClip)
               || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);

        private static Object Placeholder(GameObject owner, string field, Type type)
        {
            string path = owner.name + "/" + field;
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = path;
                return asset;
            }
            var child = Child(owner, path);
            if (type == typeof(GameObject)) return child;
            if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
            var component = child.AddComponent(type);
            if (type.Assembly != typeof(Engine).Assembly) FillBlanks(component);
            return component;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here. Unity also has Additive, which keeps the current scene loaded.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        /// <summary>At the end of the frame, destroys the current scene's objects and loads the scene the host registered under index.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Engine.RequestScene(sceneBuildIndex);
    }
}
