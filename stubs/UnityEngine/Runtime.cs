// Stand-in for the Unity engine's player loop: lifecycle messages, frames, coroutines, Invoke,
// SendMessage, Destroy, Instantiate and scene loading, on one thread, stepped by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
        internal int ResumeFrame;
        internal float ResumeTime;
        internal bool EndOfFrame;
        internal Func<bool> Waiting;

        internal void Stop()
        {
            Done = true;
            Runtime.Coroutines.Remove(this);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            Runtime.Guard(() => completed?.Invoke(this));
        }
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> Invokes = new List<Invocation>();
        internal static readonly List<Behaviour> PendingStarts = new List<Behaviour>();
        internal static readonly List<(Object obj, float time)> PendingDestroys = new List<(Object, float)>();
        internal static readonly Dictionary<string, (int index, Action build)> Scenes = new Dictionary<string, (int, Action)>();
        internal static int Building;
        internal static bool BuildingAsset;
        internal static Scene ActiveScene;
        internal static (string name, AsyncOperation op)? PendingScene;

        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour Owner;
            internal readonly string Method;
            internal readonly float Time;
            internal Invocation(MonoBehaviour owner, string method, float time) { Owner = owner; Method = method; Time = time; }
        }

        internal static void Reset()
        {
            foreach (GameObject g in Objects)
            {
                g._destroyed = true;
                g._components.ForEach(c => c._destroyed = true);
            }
            Objects.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            PendingStarts.Clear();
            PendingDestroys.Clear();
            Scenes.Clear();
            Building = 0;
            BuildingAsset = false;
            ActiveScene = default;
            PendingScene = null;
        }

        // ---- reflection helpers ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            }
            return _methods[(type, name)] = m;
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Calls a lifecycle message if the script has it; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null || m.GetParameters().Length != 0) return;
            Guard(() =>
            {
                object result = m.Invoke(c, null);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            });
        }

        internal static void SendMessage(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in targets.ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToList())
                {
                    MethodInfo m = FindMethod(mb.GetType(), name);
                    if (m == null) continue;
                    received = true;
                    object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                    Guard(() => m.Invoke(mb, args));
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static void Broadcast(string message, object value = null)
        {
            foreach (GameObject g in Objects.Where(o => o.activeInHierarchy).ToList())
            {
                SendMessage(new[] { g }, message, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- activation ----

        internal static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform._children.ToList())
            {
                foreach (GameObject d in Subtree(child.gameObject)) yield return d;
            }
        }

        internal static void Activate(GameObject g)
        {
            foreach (Component c in g._components.ToList())
            {
                if (!g.activeInHierarchy) return;
                ActivateComponent(c);
            }
        }

        internal static void ActivateComponent(Component c)
        {
            if (Building > 0 || !(c is Behaviour b) || b._destroyed) return;
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
            }
            if (b._enabled && !b._destroyed && b.gameObject.activeInHierarchy) EnableComponent(b);
        }

        internal static void EnableComponent(Behaviour b)
        {
            if (b._live) return;
            b._live = true;
            Call(b, "OnEnable");
            if (!b._started && !PendingStarts.Contains(b)) PendingStarts.Add(b);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Behaviour b in g._components.OfType<Behaviour>().ToList()) DisableComponent(b);
            Coroutines.Where(c => c.Owner.gameObject == g).ToList().ForEach(c => c.Stop());
        }

        internal static void DisableComponent(Behaviour b)
        {
            if (!b._live) return;
            b._live = false;
            Call(b, "OnDisable");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Routine = routine };
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            try { more = c.Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (!more || c.Done)
            {
                c.Stop();
                return;
            }
            c.ResumeFrame = Time.frameCount + 1;
            c.ResumeTime = 0;
            c.EndOfFrame = false;
            c.Waiting = null;
            switch (c.Routine.Current)
            {
                case WaitForSeconds w:
                    c.ResumeTime = Time.time + w.Seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.EndOfFrame = true;
                    c.ResumeFrame = Time.frameCount;
                    break;
                case Coroutine inner:
                    c.Waiting = () => inner.Done;
                    break;
                case IEnumerator nested:
                    Coroutine n = StartCoroutine(c.Owner, nested);
                    c.Waiting = () => n == null || n.Done;
                    break;
                case AsyncOperation op:
                    c.Waiting = () => op.isDone;
                    break;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToList())
            {
                if (c.Done) continue;
                if (!c.Owner || !c.Owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                if (c.EndOfFrame != endOfFrame || Time.frameCount < c.ResumeFrame || Time.time < c.ResumeTime) continue;
                if (c.Waiting != null && !c.Waiting()) continue;
                Advance(c);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            PendingDestroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                List<GameObject> all = Subtree(g).ToList();
                foreach (GameObject d in all.Where(x => x.activeInHierarchy)) Deactivate(d);
                foreach (GameObject d in all)
                {
                    foreach (Behaviour b in d._components.OfType<Behaviour>().Where(b => b._awoken).ToList()) Call(b, "OnDestroy");
                }
                g.transform.parent?._children.Remove(g.transform);
                foreach (GameObject d in all)
                {
                    d._destroyed = true;
                    d._components.ForEach(c => c._destroyed = true);
                    Objects.Remove(d);
                    Invokes.RemoveAll(i => i.Owner.gameObject == d);
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b._awoken)
                {
                    DisableComponent(b);
                    Call(b, "OnDestroy");
                }
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                Coroutines.Where(x => x.Owner == c).ToList().ForEach(x => x.Stop());
            }
            else
            {
                obj._destroyed = true;
            }
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Objects that are neither GameObjects nor components get a shallow member copy
                // here, so reference fields stay shared with the original. For example, a cloned
                // Material shares the original's float dictionary, so SetFloat on one changes
                // both. Unity's Instantiate gives a Material whose properties change
                // independently.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Building++;
            GameObject clone;
            bool wasAsset = BuildingAsset;
            BuildingAsset = false;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                }
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally
            {
                BuildingAsset = wasAsset;
                Building--;
            }
            if (Building == 0)
            {
                foreach (GameObject g in Subtree(clone).ToList())
                {
                    if (g.activeInHierarchy) Activate(g);
                }
            }
            return original is Component oc ? map[oc] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag };
            g._activeSelf = source._activeSelf;
            if (source.transform is RectTransform) g.UseRectTransform();
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source._components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(g);
                g._components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(g.transform, false);
            }
            return g;
        }

        static readonly string[] _skipped = { "_awoken", "_started", "_live", "_parent", "_children" };

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (_skipped.Contains(f.Name)) continue;
                    // Every instance field below Component is copied, including private and
                    // readonly ones. A value of a type CopyValue does not handle, such as a
                    // Dictionary, comes back as the same instance. Unity copies only serialized
                    // fields into a clone, so there private non-serialized fields keep their
                    // initial values and a dictionary field is not shared with the original.
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                case Delegate _:
                    return value;
            }
            Type type = value.GetType();
            if (type.IsValueType || depth > 8) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            return value;
        }

        // ---- scenes ----

        internal static void RequestScene(string name, AsyncOperation op = null)
        {
            if (!Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            PendingScene = (name, op);
        }

        internal static string SceneName(int index) => Scenes.FirstOrDefault(s => s.Value.index == index).Key;

        internal static void LoadPendingScene()
        {
            if (PendingScene == null) return;
            (string name, AsyncOperation op) = PendingScene.Value;
            PendingScene = null;
            foreach (GameObject root in Objects.Where(g => g.transform.parent == null && !g._keep).ToList()) DestroyNow(root);
            ActiveScene = new Scene(name, Scenes[name].index);
            int first = Objects.Count;
            Building++;
            try { Guard(Scenes[name].build); }
            finally { Building--; }
            foreach (GameObject g in Objects.Skip(first).ToList())
            {
                if (g.activeInHierarchy) Activate(g);
            }
            op?.Complete();
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.Advance();
            foreach (Behaviour b in PendingStarts.ToList())
            {
                if (!b || !b.isActiveAndEnabled || b._started) continue;
                PendingStarts.Remove(b);
                b._started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs exactly once per frame here, just before Update, whereas Unity runs
            // it zero or more times per frame, once for each fixed timestep that has elapsed.
            CallAll("FixedUpdate");
            CallAll("Update");
            RunCoroutines(false);
            foreach (Invocation i in Invokes.Where(i => i.Time <= Time.time).ToList())
            {
                Invokes.Remove(i);
                if (!i.Owner) continue;
                MethodInfo m = FindMethod(i.Owner.GetType(), i.Method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
                else Guard(() => m.Invoke(i.Owner, null));
            }
            CallAll("LateUpdate");
            EngineHost.Drawn.Clear();
            // OnGUI is called once per frame in this stub, after EngineHost.Drawn is cleared,
            // whereas Unity calls it at least twice per frame, for layout and repaint, and again
            // for each input event.
            CallAll("OnGUI");
            RunCoroutines(true);
            // A scene loaded now is woken before the deferred destroys, so what its Awakes destroy is
            // gone before the next frame's Starts.
            LoadPendingScene();
            foreach ((Object obj, float time) d in PendingDestroys.Where(d => d.time <= Time.time).ToList())
            {
                PendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            EngineHost.ClickCaption = null;
        }

        static void CallAll(string message)
        {
            foreach (GameObject g in Objects.Where(o => o.activeInHierarchy).ToList())
            {
                foreach (Behaviour b in g._components.OfType<Behaviour>().ToList())
                {
                    if (b._started && b._enabled && !b._destroyed && g.activeInHierarchy) Call(b, message);
                }
            }
        }
    }
}
