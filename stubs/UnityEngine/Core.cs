// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. The frame loop that drives them is in Runtime.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj) => Runtime.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Runtime.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // The root of any object is marked as kept, even when the object has a parent, whereas
            // Unity applies DontDestroyOnLoad only to root objects and logs a warning for others.
            if (go) go.transform.root.gameObject._keep = true;
        }

        public static Object Instantiate(Object original) => Runtime.Clone(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Runtime.Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Runtime.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Runtime.Clone(original, position, rotation, null);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) =>
            Runtime.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components)
                .FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keep;
        internal bool _asset;
        Transform _transform;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _asset = Runtime.BuildingAsset;
            _transform = new Transform();
            _transform.Attach(this);
            _components.Add(_transform);
            if (!_asset) Runtime.Objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        /// <summary>UI objects: the engine gives them a RectTransform in place of the Transform.</summary>
        internal void UseRectTransform()
        {
            if (_transform is RectTransform) return;
            var rect = new RectTransform();
            rect.Attach(this);
            rect.localPosition = _transform.localPosition;
            Transform parent = _transform.parent;
            _transform.parent?._children.Remove(_transform);
            _components[_components.IndexOf(_transform)] = rect;
            _transform = rect;
            if (parent != null) rect.SetParent(parent, false);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            !_destroyed && !_asset && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            List<(GameObject, bool)> before = Runtime.Subtree(this).Select(g => (g, g.activeInHierarchy)).ToList();
            _activeSelf = value;
            foreach ((GameObject g, bool was) in before)
            {
                if (!was && g.activeInHierarchy) Runtime.Activate(g);
                else if (was && !g.activeInHierarchy) Runtime.Deactivate(g);
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                UseRectTransform();
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            _components.Add(c);
            if (activeInHierarchy) Runtime.ActivateComponent(c);
            return c;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Runtime.SendMessage(new[] { this }, methodName, value, options);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var chain = new List<GameObject>();
            for (Transform t = transform; t != null; t = t.parent) chain.Add(t.gameObject);
            Runtime.SendMessage(chain, methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] path = name.Trim('/').Split('/');
                foreach (GameObject root in Runtime.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == path[0]))
                {
                    Transform t = root.transform.Find(string.Join("/", path.Skip(1)));
                    if (path.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Runtime.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// A tag that no object carries gives null here, and an empty array below, because this
        /// stub keeps no list of defined tags; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Runtime.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Runtime.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        GameObject _gameObject;

        internal void Attach(GameObject go) => _gameObject = go;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;

        public override string name { get => _gameObject != null ? _gameObject.name : base.name; set { if (_gameObject != null) _gameObject.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }

        public bool CompareTag(string t) => _gameObject.tag == t;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            _gameObject.SendMessage(methodName, value, options);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            _gameObject.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !_awoken) return;
                if (value) Runtime.EnableComponent(this);
                else Runtime.DisableComponent(this);
            }
        }

        internal bool _awoken;
        internal bool _started;
        internal bool _live;

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = Runtime.FindMethod(GetType(), methodName);
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)method.Invoke(this, args));
        }

        public void Invoke(string methodName, float time) => Runtime.Invokes.Add(new Runtime.Invocation(this, methodName, Time.time + time));

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
            bool isActive = gameObject.activeInHierarchy;
            foreach (GameObject g in Runtime.Subtree(gameObject).Where(g => g._activeSelf))
            {
                if (!wasActive && isActive && Runtime.Building == 0) Runtime.Activate(g);
                else if (wasActive && !isActive) Runtime.Deactivate(g);
            }
        }

        public Vector3 position
        {
            // Adds the parent's position without the parent's rotation or scale, unlike Unity,
            // which places the local position through the parent's rotation and scale; the setter
            // below undoes it the same way.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Inverse(_parent.rotation) * value;
        }

        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        /// <summary>
        /// A root object keeps its place here, while Unity moves a root object to the end of its
        /// scene's root list.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t._children.FirstOrDefault(c => c.name == part && !c._destroyed);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields that nothing here reads; in Unity, setting anchoredPosition or
        /// sizeDelta moves and resizes the transform relative to its anchors and parent.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
