// Stand-in for the Unity engine: UnityEngine.Object (null semantics, Instantiate, Destroy, Find) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object x, Object y) => IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        /// <summary>Takes effect at the end of the frame (children too); OnDestroy goes to awoken components.</summary>
        public static void Destroy(Object obj) => EngineHost.MarkDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? (target as Component)?.gameObject)?.transform;
            while (t?.parent != null) t = t.parent;
            if (t != null) t.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Objects and components on active objects only.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();

        #region Instantiate: deep copy of a GameObject hierarchy
        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also copy other objects, such as a ScriptableObject; this stub copies only
            // GameObject hierarchies and throws for anything else.
            if (src == null) throw new NotSupportedException("Instantiate: only GameObjects and components can be copied here");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var copy = CopyTree(src, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            copy.transform.position = position ?? src.transform.position;
            copy.transform.rotation = position.HasValue ? rotation : src.transform.rotation;
            copy.active = src.active;
            if (copy.activeInHierarchy) EngineHost.Activated(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject g, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(parent == null ? g.name + "(Clone)" : g.name) { tag = g.tag, active = false };
            map[g] = copy;
            if (g.transform is RectTransform) copy.AddComponent(typeof(RectTransform));
            foreach (var comp in g.components)
            {
                var componentCopy = comp is Transform ? copy.transform : copy.AddComponent(comp.GetType());
                map[comp] = componentCopy;
                pairs.Add((comp, componentCopy));
            }
            if (parent != null) { copy.transform.SetParent(parent, false); copy.active = g.active; }
            foreach (var child in g.transform.children) CopyTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized]/delegates.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case UnityEventBase e: return e.CloneFor(map);
                case Array a when typeof(Object).IsAssignableFrom(a.GetType().GetElementType()):
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)
                                  && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                // Any other value keeps the same reference, so a List<int> or a nested
                // serializable class ends up shared by the original and the copy, whereas Unity's
                // Instantiate gives the copy its own.
                default: return v;
            }
        }
        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls Awake and OnEnable on
        /// the new object.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
