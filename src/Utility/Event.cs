/*
 * Subclasses of UnityEvent and UnityEvent<T> with public parameterless constructors.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Utility
{
    public class Event<T> : UnityEvent<T>
    {
        public Event() : base() { }
    }

    public class Event : UnityEvent
    {
        public Event() : base() { }
    }
}
