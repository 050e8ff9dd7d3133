// Replacement for KoganeUnityLib's extension methods (no engine here): only those the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KoganeUnityLib
{
    public static class CollectionExt
    {
        public static bool IsNullOrEmpty<T>(this ICollection<T> self) => self == null || self.Count == 0;

        /// <summary>Calls act with each item and its index.</summary>
        public static void ForEach<T>(this IEnumerable<T> self, Action<T, int> act)
        {
            var i = 0;
            foreach (var item in self) act(item, i++);
        }
    }

    public static class IntExt
    {
        public static string ZeroFill(this int self, int numberOfDigits) => self.ToString().PadLeft(numberOfDigits, '0');
    }

    public static class ComponentExt
    {
        public static void SetLocalScale(this Component self, float x, float y) =>
            self.transform.localScale = new Vector3(x, y, self.transform.localScale.z);

        public static void SetEulerAngleZ(this Component self, float z)
        {
            var e = self.transform.eulerAngles;
            self.transform.eulerAngles = new Vector3(e.x, e.y, z);
        }

        public static bool HasComponent<T>(this Component self) where T : Component => self.GetComponent<T>() != null;

        public static void SetParent(this Component self, GameObject parent) => self.transform.SetParent(parent.transform);
    }
}
