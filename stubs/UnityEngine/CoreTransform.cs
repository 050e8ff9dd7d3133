// Stand-in for Unity's Transform and RectTransform (no engine here): the hierarchy, local and world position,
// rotation and scale, sibling order, and a RectTransform whose anchoredPosition is its local x/y.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _Parent;
        internal readonly List<Transform> _Children = new List<Transform>();
        Vector3 _LocalPosition;
        Quaternion _LocalRotation = Quaternion.identity;
        Vector3 _LocalScale = Vector3.one;

        public Vector3 localPosition { get => _LocalPosition; set => _LocalPosition = value; }
        public Quaternion localRotation { get => _LocalRotation; set => _LocalRotation = value; }
        public Vector3 localScale { get => _LocalScale; set => _LocalScale = value; }
        public Vector3 position
        {
            get => _Parent != null ? _Parent.TransformPoint(_LocalPosition) : _LocalPosition;
            set => _LocalPosition = _Parent != null ? _Parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => _Parent != null ? _Parent.rotation * _LocalRotation : _LocalRotation;
            set => _LocalRotation = _Parent != null ? Quaternion.Inverse(_Parent.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _Parent != null ? Vector3.Scale(_Parent.lossyScale, _LocalScale) : _LocalScale;

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = _LocalPosition + _LocalRotation * Vector3.Scale(_LocalScale, p);
            return _Parent != null ? _Parent.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = (_Parent != null ? _Parent.InverseTransformPoint(p) : p) - _LocalPosition;
            q = Quaternion.Inverse(_LocalRotation) * q;
            return new Vector3(q.x / _LocalScale.x, q.y / _LocalScale.y, q.z / _LocalScale.z);
        }

        public Transform parent { get => _Parent; set => SetParent(value, true); }
        public Transform root => _Parent != null ? _Parent.root : this;
        public int childCount => _Children.Count;
        public Transform GetChild(int index) => _Children[index];
        public IEnumerator GetEnumerator() => _Children.ToArray().GetEnumerator();

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t._Children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            var rot = rotation;
            _Parent?._Children.Remove(this);
            _Parent = null;
            if (parent != null)
            {
                AttachTo(parent);
                go.MoveToScene(parent.gameObject._Scene);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = _Parent != null ? _Parent.lossyScale : Vector3.one;
                _LocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (!was && go.activeInHierarchy) Host.Awaken(go);
            else if (was && !go.activeInHierarchy) Host.Deactivate(go);
        }

        internal void AttachTo(Transform parent)
        {
            _Parent = parent;
            parent._Children.Add(this);
        }

        /// <summary>
        /// A root Transform always reports 0 here, while Unity gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => _Parent != null ? _Parent._Children.IndexOf(this) : 0;

        public void SetSiblingIndex(int index)
        {
            // A root Transform is left unchanged, whereas Unity moves it among the scene's root
            // objects.
            if (_Parent == null) return;
            _Parent._Children.Remove(this);
            _Parent._Children.Insert(System.Math.Clamp(index, 0, _Parent._Children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        internal virtual void CopyLocal(Transform src)
        {
            _LocalPosition = src._LocalPosition;
            _LocalRotation = src._LocalRotation;
            _LocalScale = src._LocalScale;
        }

        /// <summary>Unity turns a Transform into a RectTransform when a UI component needs one.</summary>
        internal static void ReplaceWithRect(GameObject go)
        {
            var old = go.transform;
            var rect = new RectTransform { _GameObject = go };
            rect.CopyLocal(old);
            if (old._Parent != null) old._Parent._Children[old._Parent._Children.IndexOf(old)] = rect;
            rect._Parent = old._Parent;
            foreach (var c in old._Children) { c._Parent = rect; rect._Children.Add(c); }
            go._Components[0] = rect;
            old._Destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // The value is always the local x and y; in Unity, anchoredPosition is measured from
            // the anchor reference point, so it matches localPosition only when the anchors sit at
            // the parent's pivot.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                if (_Parent is RectTransform p)
                {
                    var ps = p.rect.size;
                    size += new Vector2(ps.x * (anchorMax.x - anchorMin.x), ps.y * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
            }
        }
    }
}
