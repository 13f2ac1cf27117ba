// Stand-in for Unity's event system and events (UnityEngine.EventSystems, UnityEngine.Events): pointer data, handler interfaces, UnityEvent; no input module, the host sends the events.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // What the inspector wires: a target object and a method name. Held in a serialized list, so Instantiate copies it
    // and points targets inside the copied hierarchy at the copies. Runtime listeners (AddListener) are not copied.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // The stand-in's way to wire a listener as the inspector would (method by name, public or not, 0 or 1 argument).
        public void AddPersistentListener(Object target, string methodName)
            => (m_PersistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = target, methodName = methodName });

        protected void InvokePersistent(object[] args)
        {
            if (m_PersistentCalls == null) return;
            foreach (PersistentCall c in m_PersistentCalls.ToArray())
            {
                if (c.target == null) continue;
                const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                MethodInfo m = null;
                for (Type t = c.target.GetType(); t != null && m == null; t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(f | BindingFlags.DeclaredOnly))
                        if (mi.Name == c.methodName && mi.GetParameters().Length <= args.Length) { m = mi; break; }
                if (m == null) continue;
                try { m.Invoke(c.target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> _calls;
        public void AddListener(UnityAction call) => (_calls ??= new List<UnityAction>()).Add(call);
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            if (_calls != null) foreach (UnityAction a in _calls.ToArray()) a();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
