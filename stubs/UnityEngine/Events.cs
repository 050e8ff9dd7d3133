// Stand-in for Unity's UnityEngine.Events and UnityEngine.EventSystems (no engine here): delegates, events, ExecuteEvents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> _Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _Calls.Add(call);
        public void RemoveListener(UnityAction call) => _Calls.Remove(call);
        public void Invoke() { foreach (var c in _Calls.ToArray()) c(); }
    }

    /// <summary>
    /// Has no AddListener, RemoveListener or Invoke in this stub, unlike Unity's
    /// UnityEvent&lt;T0&gt;.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public class BaseEventData { }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// Calls functor on each component of target that implements T and is active and enabled; true if any did.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = target.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToList();
            foreach (var h in handlers) functor((T)(object)h, eventData);
            return handlers.Count > 0;
        }
    }
}
