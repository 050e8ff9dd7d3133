// Stand-in for Unity's 2D physics (no engine here): raycasts against box colliders, a spinning Rigidbody2D, a plain Rigidbody.
using System;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// The nearest enabled collider on an active object in layerMask that the ray meets; a ray with no 2D direction meets the colliders under its origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            var dir = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0) continue;
                var t = c.Cast(origin, dir, distance);
                if (t >= 0 && t < bestT) (bestT, best) = (t, new RaycastHit2D { collider = c, point = origin + dir * t });
            }
            return best;
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 HalfSize => Vector2.zero;

        /// Distance along dir where the ray enters the shape (in its own space), or -1.
        internal float Cast(Vector2 origin, Vector2 dir, float distance)
        {
            Vector2 o = transform.InverseTransformPoint(origin), d = (Vector2)transform.InverseTransformPoint(origin + dir) - o;
            float tMin = 0, tMax = distance;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, e = i == 0 ? HalfSize.x : HalfSize.y;
                if (Math.Abs(di) < 1e-6f)
                {
                    if (Math.Abs(oi) > e) return -1;
                }
                else
                {
                    float a = (-e - oi) / di, b = (e - oi) / di;
                    tMin = Math.Max(tMin, Math.Min(a, b));
                    tMax = Math.Min(tMax, Math.Max(a, b));
                }
            }
            return tMin <= tMax ? tMin : -1;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        internal override Vector2 HalfSize => Vector2.one / 2;
    }

    public sealed class Rigidbody2D : Component
    {
        /// Degrees a second about Z, applied each frame.
        public float angularVelocity { get; set; }

        internal override void EngineUpdate() =>
            transform.rotation = Quaternion.AngleAxis(angularVelocity * Time.deltaTime, Vector3.forward) * transform.rotation;
    }

    public class Rigidbody : Component { }
}
