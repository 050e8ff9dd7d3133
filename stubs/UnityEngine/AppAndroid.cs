// Stand-in for Unity's AndroidJavaObject, AndroidJavaClass and AndroidJavaRunnable (no Java VM here): calls return
// empty objects or nothing; runOnUiThread runs the runnable at once.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable run) run();
        }

        public T CallStatic<T>(string methodName, params object[] args) => Empty<T>();
        public T Get<T>(string fieldName) => Empty<T>();
        public T GetStatic<T>(string fieldName) => Empty<T>();
        public void Dispose() { }

        static T Empty<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(null) : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
