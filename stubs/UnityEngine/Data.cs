// Stand-in for Unity's TextAsset, ScriptableObject, JsonUtility, PlayerPrefs and Resources (no engine here): JSON over
// serialized fields, prefs in a file under persistentDataPath, assets registered by the host or read from files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            InitSerializedFields(so);
            return so;
        }
    }

    /// <summary>Public and [SerializeField] fields; enums from numbers or names; fields of Object types are left alone.</summary>
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            Fill(doc.RootElement, objectToOverwrite);
        }

        static void Fill(JsonElement json, object target)
        {
            foreach (var f in Object.SerializedFields(target.GetType(), false))
                if (json.TryGetProperty(f.Name, out var v)) f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
        }

        static object Read(JsonElement v, Type t, object old)
        {
            if (v.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(t)) return old;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? v.GetDouble() : v.GetDecimal(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = v.EnumerateArray().Select(x => Read(x, et, null)).ToList();
                if (!t.IsArray)
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in items) list.Add(x);
                    return list;
                }
                var array = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var obj = old;
            if (obj == null)
            {
                obj = Activator.CreateInstance(t, true);
                Object.InitSerializedFields(obj);
            }
            Fill(v, obj);
            return obj;
        }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath: read on first use (again after Host.Reset), written on each change.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            /// <summary>
            /// Holds only int values, unlike Unity's PlayerPrefs, which also stores floats and
            /// strings.
            /// </summary>
            public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
        }

        static Store _Store;
        static PlayerPrefs() => Host.Resetting += () => _Store = null;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data => _Store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        public static int GetInt(string key, int defaultValue = 0) => Data.Int.TryGetValue(key, out var v) ? v : defaultValue;

        /// <summary>
        /// Each SetInt writes the whole store to the file at once, unlike Unity, which keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Data.Int[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
    }

    /// <summary>Assets the host registered, else Resources/&lt;path&gt;.json|.txt|.bytes beside the program (a TextAsset, or a ScriptableObject read from JSON).</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _Assets = new Dictionary<string, Object>();
        static Resources() => Host.Resetting += _Assets.Clear;

        /// <summary>Stand-in-only: makes an asset loadable at path.</summary>
        public static void Register(string path, Object asset) => _Assets[path] = asset;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (_Assets.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            asset = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                var found = new[] { ".json", ".txt", ".bytes" }.Select(e => file + e).FirstOrDefault(File.Exists);
                if (found != null) asset = new TextAsset(File.ReadAllText(found));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract && File.Exists(file + ".json"))
            {
                asset = ScriptableObject.CreateInstance(systemTypeInstance);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), asset);
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            return _Assets[path] = asset;
        }
    }
}
