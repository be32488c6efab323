// Stand-in for the Unity engine (not Unity's code): StandIn.Engine is its driving API, which Unity
// itself has no counterpart of. A host registers scene builders by build index, marks prefabs,
// sets input and runs frames; tests reset it between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<UnityEngine.Coroutine> coroutines = new List<UnityEngine.Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool building;
        internal static int frame;
        internal static int? pendingLoad;
        internal static (AsyncOperation op, int index)? pendingAsync;
        internal static Scene scene;

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool Quitting { get; internal set; }

        public static string SceneName => scene.name;

        /// <summary>
        /// The scene's objects, active or not, without prefabs.
        /// </summary>
        public static IEnumerable<GameObject> Objects => objects.ToArray();

        public static IEnumerable<KeyValuePair<string, object>> Prefs => PlayerPrefs.values;

        public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);

        /// <summary>
        /// Marks a GameObject and its children as a prefab asset: out of the scene, cloned by Instantiate.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            foreach (var child in go.transform.children)
                Prefab(child.gameObject);
            return go;
        }

        public static Component[] Components(GameObject go) => go.components.ToArray();

        public static GameObject Find(string name) => Live().FirstOrDefault(o => o.name == name);

        public static void SetKey(KeyCode key, bool held)
        {
            if (!held)
                Input.held.Remove(key);
            else if (Input.held.Add(key))
                Input.down.Add(key);
        }

        /// <summary>
        /// One finger that moves by delta each frame; null lifts it.
        /// </summary>
        public static void SetTouch(Vector2? delta)
        {
            Input.touch = delta == null ? (Touch?)null
                : new Touch { position = (Input.touch?.position ?? new Vector2(640, 360)) + delta.Value, deltaPosition = delta.Value };
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            later.Clear();
            PlayerPrefs.DeleteAll();
            Input.held.Clear();
            Input.down.Clear();
            Input.touch = null;
            Time.time = 0;
            Time.timeScale = 1;
            UnityEngine.Random.InitState(1);
            frame = 0;
            pendingLoad = null;
            pendingAsync = null;
            Quitting = false;
            SceneManager.Clear();
            BazaarPlugin.BazaarIAB.Clear();
            TapsellSDK.Tapsell.Clear();
        }

        /// <summary>
        /// Loads a scene now: destroys what DontDestroyOnLoad did not keep, builds, wakes, raises sceneLoaded.
        /// </summary>
        public static void Load(int index)
        {
            if (!scenes.TryGetValue(index, out var s))
            {
                Console.WriteLine($"scene {index} is not there");
                return;
            }
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep).ToArray())
                DestroyNow(go);
            scene = new Scene { name = s.name, buildIndex = index };
            building = true;
            try
            {
                s.build();
            }
            finally
            {
                building = false;
            }
            foreach (var go in objects.ToArray())
                Wake(go);
            SceneManager.Loaded(scene);
        }

        public static void Frame(int count = 1)
        {
            for (var i = 0; i < count && !Quitting; i++)
                Step();
        }

        static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            var due = later.ToArray();
            later.Clear();
            foreach (var action in due)
                action();
            Behaviour[] starting;
            while ((starting = Behaviours<Behaviour>(false).Where(b => !b.started).ToArray()).Length > 0)
            {
                foreach (var b in starting.Where(b => !b.started))
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                        Run((MonoBehaviour)b, routine, null);
                }
            }
            // FixedUpdate and the physics step run exactly once per frame with the frame's scaled
            // delta, while Unity runs them on a fixed timestep that can fire zero, one or several
            // times in a frame.
            Message("FixedUpdate");
            Physics.Step(Time.deltaTime);
            foreach (var agent in Behaviours<NavMeshAgent>(true))
                agent.Walk(Time.deltaTime);
            Message("Update");
            foreach (var co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co))
                    continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(co);
                else if (co.frame < frame && Time.time >= co.wakeAt)
                    Resume(co);
            }
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToArray())
            {
                invokes.Remove(inv);
                if (inv.owner != null)
                    Call(inv.owner, inv.method);
            }
            Message("LateUpdate");
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.down.Clear();
            if (pendingAsync is var (op, index))
            {
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f)
                {
                    pendingAsync = null;
                    // Progress starts at 0 and goes 0.3, 0.6, then 0.9, capped by Math.Min, so the
                    // scene loads on the third Step after LoadSceneAsync; there is no
                    // allowSceneActivation to hold it at 0.9, as Unity's operation can.
                    Load(index);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (pendingLoad is int next)
            {
                pendingLoad = null;
                Load(next);
            }
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(o => !o.destroyed && o.activeInHierarchy);

        static IEnumerable<T> Behaviours<T>(bool started) where T : Behaviour =>
            Live().ToArray().SelectMany(o => o.components.ToArray()).OfType<T>()
                .Where(b => b.enabled && !b.destroyed && (!started || b.started) && b.gameObject.activeInHierarchy);

        static void Message(string name)
        {
            foreach (var b in Behaviours<Behaviour>(true))
                Call(b, name);
        }

        /// <summary>
        /// Calls Awake once on each behaviour of an active object in go's hierarchy.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (go.asset || go.destroyed || !go.activeInHierarchy)
                return;
            foreach (var b in go.components.OfType<Behaviour>().Where(b => !b.awoken).ToArray())
            {
                b.awoken = true;
                // Only Awake is sent; Unity follows Awake with OnEnable on each enabled behaviour,
                // which this method does not do.
                Call(b, "Awake");
            }
            foreach (var child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args)
                    ?? (args == 1 ? t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0) : null);
            return methods[(type, name, args)] = found;
        }

        internal static object Call(Behaviour b, string name, params object[] args)
        {
            var m = Method(b.GetType(), name, args.Length);
            try
            {
                return m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return null;
            }
        }

        /// <summary>
        /// Sends a message to every behaviour of go that has a fitting method; returns how many had one.
        /// </summary>
        internal static int Send(GameObject go, string name, object arg)
        {
            var count = 0;
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
            {
                var m = Method(b.GetType(), name, arg == null ? 0 : 1);
                var ps = m?.GetParameters();
                if (m == null || (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(arg)))
                    continue;
                count++;
                Call(b, name, ps.Length == 0 ? new object[0] : new[] { arg });
            }
            return count;
        }

        internal static UnityEngine.Coroutine Run(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new UnityEngine.Coroutine { owner = owner, method = method, root = routine, frame = frame };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(UnityEngine.Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                bool more;
                try
                {
                    more = co.stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                var current = co.stack.Peek().Current;
                if (current is IEnumerator inner)
                {
                    co.stack.Push(inner);
                    continue;
                }
                co.frame = frame;
                co.wakeAt = current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
            coroutines.Remove(co);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            // No OnDisable or OnDestroy message is sent while destroying, although Unity sends
            // both to the behaviours of a destroyed object.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                go.components.ForEach(c => c.destroyed = true);
                go.transform.SetParent(null);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// Instantiate: clones the whole hierarchy, serialized fields copied and references inside it
        /// pointing to the copies, then wakes the copy.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var wasBuilding = building;
            building = true;
            var copy = Copy(source, map);
            building = wasBuilding;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            if (!building)
                Wake(copy);
            return map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
            {
                tag = source.tag,
                layer = source.layer,
                active = source.active
            };
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = go.AddComponent(c.GetType());
                map[c] = copy;
                if (c is Behaviour b)
                    ((Behaviour)copy).enabled = b.enabled;
            }
            foreach (var child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                var stub = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace == "UPersian.Components");
                foreach (var f in t.GetFields(flags))
                {
                    if ((f.IsPublic || stub || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var copy) ? copy : o;
            if (!(value is Array array))
                return value;
            var clone = (Array)array.Clone();
            for (var i = 0; i < clone.Length; i++)
                clone.SetValue(Remap(array.GetValue(i), map), i);
            return clone;
        }
    }
}
