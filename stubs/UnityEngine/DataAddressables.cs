// Stand-in for Unity's Addressables and AsyncOperationHandle (no engine here): a load finds the asset as Resources.Load
// does and completes on the next frame; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        internal sealed class Operation
        {
            public TObject Result;
            public bool Done;
            public Action<AsyncOperationHandle<TObject>> Completed;
        }

        internal readonly Operation _Op;
        internal AsyncOperationHandle(Operation op) { _Op = op; }
        public TObject Result => _Op.Result;

        /// <summary>Raised when the load completes; at once when it already has.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { if (_Op.Done) value(this); else _Op.Completed += value; }
            remove { _Op.Completed -= value; }
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly List<(int frame, Action complete)> _Pending = new List<(int, Action)>();

        static Addressables()
        {
            Host.Ticked += () =>
            {
                foreach (var p in _Pending.Where(p => p.frame < Time.frameCount).ToList())
                {
                    _Pending.Remove(p);
                    p.complete();
                }
            };
            Host.Resetting += _Pending.Clear;
        }

        public static AsyncOperationHandle<TObject> LoadAsset<TObject>(object key)
        {
            var op = new AsyncOperationHandle<TObject>.Operation();
            var handle = new AsyncOperationHandle<TObject>(op);
            _Pending.Add((Time.frameCount, () =>
            {
                // A key that finds nothing gives a blank placeholder, or null when the type is
                // neither Sprite nor one that a Texture2D can be assigned to. Addressables instead
                // fails the operation.
                var asset = Resources.Load(key.ToString(), typeof(TObject)) ?? Placeholder(typeof(TObject), key.ToString());
                op.Result = (TObject)(object)asset;
                op.Done = true;
                Debug.Catch(() => op.Completed?.Invoke(handle));
            }));
            return handle;
        }

        static Object Placeholder(Type type, string key)
        {
            var texture = new Texture2D(256, 256);
            Object blank = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f))
                : type.IsAssignableFrom(typeof(Texture2D)) ? texture : null;
            if (blank != null) blank.name = key;
            return blank;
        }
    }
}
