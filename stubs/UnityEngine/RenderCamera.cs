// Stand-in for Unity's Camera and Ray (no engine here): main camera lookup and screen-to-world mapping over Screen's size.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public sealed class Camera : Behaviour
    {
        /// The first enabled camera tagged "MainCamera".
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        const float Size = 5f, FieldOfView = 60f, NearClipPlane = 0.3f;
        public bool orthographic { get; set; }
        public RenderTexture targetTexture { get; set; }
        public void Render() { }

        /// position.z is the distance in front of the camera; the view spans Size (or FieldOfView at that distance) each way vertically.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            float half = orthographic ? Size : position.z * (float)Math.Tan(FieldOfView * Math.PI / 360);
            var local = new Vector3((position.x / w * 2 - 1) * half * w / h, (position.y / h * 2 - 1) * half, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            return new Ray(origin, orthographic ? transform.rotation * Vector3.forward : origin - transform.position);
        }
    }
}
