// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this });
            EngineHost.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>OnEnable/OnDisable (and a first Awake) go to the objects whose active-in-hierarchy state changes.</summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) { if (value) EngineHost.Activated(this); else EngineHost.Deactivated(this); }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adding a RectTransform replaces the Transform, as in Unity.</summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                var old = transform;
                if (old is RectTransform r) return r;
                var n = new RectTransform { go = this, _parent = old._parent, children = old.children, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
                foreach (var ch in n.children) ch._parent = n;
                if (n._parent != null) n._parent.children[n._parent.children.IndexOf(old)] = n;
                components[0] = n;
                return n;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!EngineHost.building && activeInHierarchy) EngineHost.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>This object and its descendants (depth first); inactive ones only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                found.AddRange(g.components.OfType<T>());
                foreach (var ch in g.transform.children.ToList()) Walk(ch.gameObject);
            }
            Walk(this);
            return found.ToArray();
        }

        /// <summary>Active objects only; a name with '/' is a path from a root object.</summary>
        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return EngineHost.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            var parts = name.TrimStart('/').Split('/', 2);
            var t = EngineHost.objects.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0] && g.active)?.transform.Find(parts[1]);
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (awoken && !destroyed && go.activeInHierarchy) EngineHost.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield at once; stops when the object is destroyed or deactivated.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        /// <summary>Calls the named method (any access level) after <paramref name="time"/> seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => _parent == null ? m_LocalPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, m_LocalPosition);
            set => m_LocalPosition = _parent == null ? value : Divide(Quaternion.Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale);
        }

        public Quaternion rotation
        {
            get => _parent == null ? m_LocalRotation : _parent.rotation * m_LocalRotation;
            set => m_LocalRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>A direct child by name, or a path of names separated by '/'; inactive children included.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.gameObject.name == part)) == null) return null;
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var (p, r, s) = (position, rotation, lossyScale);
            bool was = go.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                m_LocalScale = parent == null ? s : Divide(s, parent.lossyScale);
            }
            if (was != go.activeInHierarchy) { if (was) EngineHost.Deactivated(go); else EngineHost.Activated(go); }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// anchoredPosition is a plain field here, tied to neither localPosition nor position; in
        /// Unity it is worked out from the local position and the anchors, so changing one moves
        /// the other.
        /// </summary>
        public Vector2 anchoredPosition;
        /// <summary>
        /// rect comes from sizeDelta alone, centred on the origin; Unity places it by the pivot and
        /// adds the part of the parent's size that the anchors span, so the two agree only for a
        /// centred pivot and anchors that meet at one point. Example: sizeDelta (100, 40) gives x
        /// -50, y -20, width 100, height 40.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
