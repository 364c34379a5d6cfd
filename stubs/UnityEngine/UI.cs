// Stand-in for the Unity engine: UnityEvent (UnityEngine.Events) and the UI widgets Text, Image, Button, Toggle (UnityEngine.UI).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        // A scene's persistent calls with a fixed argument, as the inspector stores them (index in calls -> argument).
        internal Dictionary<int, object> arguments = new Dictionary<int, object>();


        /// <summary>A persistent call with a fixed argument, e.g. a button bound to StartLevel(true).</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { arguments[calls.Count] = argument; calls.Add(call); }

        protected void InvokeCalls(object[] args)
        {
            var snapshot = calls.Select((d, i) => (d, arguments.TryGetValue(i, out var a) ? new[] { a } : args)).ToList();
            foreach (var (d, a) in snapshot)
            {
                try { d.DynamicInvoke(a); }
                catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        /// <summary>For Instantiate: a listener whose target is inside the copied hierarchy now targets the copy.</summary>
        internal UnityEventBase CloneFor(IDictionary<object, object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType());
            e.calls = calls.Select(d => d.Target != null && map.TryGetValue(d.Target, out var t) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d).ToList();
            e.arguments = new Dictionary<int, object>(arguments);
            return e;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => InvokeCalls(new object[0]);
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => InvokeCalls(new object[] { arg0 });
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>A click from the host is onClick.Invoke() when interactable and active in hierarchy.</summary>
    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>Setting a new value raises onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
