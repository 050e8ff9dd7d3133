// Stand-in for Unity's Object (no engine here): names, "destroyed equals null", Instantiate with fields copied as
// Unity's serializer would (references inside the copied hierarchy point at the copies), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _NextId;
        internal int _Id = ++_NextId;
        internal bool _Destroyed;
        string _Name;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _Name ?? "";
        internal virtual void SetName(string value) => _Name = value;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._Destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && IsNull(this);
        public override int GetHashCode() => _Id;
        public int GetInstanceID() => _Id;
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);

        public static void Destroy(Object obj) => Host.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Host.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // The whole hierarchy above a child is moved along with it, whereas Unity applies this
            // only to root GameObjects or components on them and warns for any other object.
            if (go != null) go.transform.root.gameObject.MoveToScene(Host.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in GameObject._All.ToArray())
            {
                if (go._Destroyed || go.IsAsset || !go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (var c in go._Components) if (c is T t && !c._Destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original is Component comp)
            {
                var g = (GameObject)Clone(comp.gameObject, parent, worldStays);
                return g._Components[comp.gameObject._Components.IndexOf(comp)];
            }
            if (original is not GameObject go)
            {
                // This copies every field, including private and non-serialized ones, and leaves
                // arrays, lists and serializable class instances shared with the original; Unity's
                // Instantiate copies only serialized fields and gives the clone its own copies of
                // them.
                var copy = (Object)original.MemberwiseClone();
                copy._Id = ++_NextId;
                copy._Name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(go, map);
            root.name = go.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Transform st) ((Transform)pair.Value).CopyLocal(st);
                else if (pair.Key is Component sc) CopyFields(sc, pair.Value, map, true);
            }
            Host.Build(() =>
            {
                root.MoveToScene(parent != null ? parent.gameObject._Scene : Host.CurrentScene);
                if (parent != null) root.transform.SetParent(parent, worldStays);
            });
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform ? typeof(RectTransform) : null, src.activeSelf);
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src._Components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._GameObject = dst;
                dst._Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform._Children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.AttachTo(dst.transform);
            }
            return dst;
        }

        static readonly Type[] _EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool engineToo)
        {
            for (var t = type; t != null && Array.IndexOf(_EngineBases, t) < 0 && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly && !IsEngine(t) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool engine = engineToo && IsEngine(t);
                    if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists of arrays or lists pass this check, because only the element type
            // is tested; Unity does not serialize such nested collections.
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly || t.IsInterface || t.IsAbstract) return false;
            // Any value type outside the core library passes here even without [Serializable];
            // Unity serializes a custom struct only when it carries that attribute.
            return t.IsValueType || IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Unity gives serialized strings, arrays, lists and serializable classes a value.</summary>
        internal static void InitSerializedFields(object target)
        {
            foreach (var f in SerializedFields(target.GetType(), false))
            {
                var t = f.FieldType;
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(t, true));
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool engineToo)
        {
            foreach (var f in SerializedFields(src.GetType(), engineToo))
            {
                // Fields of UnityEvent types keep whatever the new instance's constructor gave
                // them, so persistent listeners are not carried over; Unity's Instantiate copies a
                // serialized UnityEvent together with its persistent listeners.
                if (f.FieldType.Name.StartsWith("UnityEvent") || f.FieldType.BaseType?.Name.StartsWith("UnityEvent") == true) continue;
                f.SetValue(dst, Map(f.GetValue(src), map));
            }
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Map(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Map(e, map));
                    return list;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || !IsSerializable(type)) return v;
            var copy = type.IsValueType ? v : Activator.CreateInstance(type, true);
            CopyFields(v, copy, map, true);
            return copy;
        }
    }

    /// <summary>Stand-in-only: sets serialized fields as Unity's inspector would.</summary>
    public static class Inspector
    {
        static FieldInfo Field(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(name);
        }

        public static T Set<T>(T target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
            return target;
        }

        public static TV Get<TV>(object target, string field) => (TV)Field(target.GetType(), field).GetValue(target);
    }
}
