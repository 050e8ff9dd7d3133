/*
 * Extension methods that set or shift a RectTransform's anchored position or size (sizeDelta) on
 * one or both axes, keeping the untouched axis at its current value. Each method writes one shared
 * static Vector2 and then assigns it, so nothing carries over between calls.
 */
using UnityEngine;

namespace UnityGame.Core
{
    public static class RectTransformExtension
    {
        /// <summary>
        /// Scratch vector that every method overwrites completely before it assigns it.
        /// </summary>
        static Vector2 _Cache;

        public static void SetAnchoredPosition(this RectTransform rect, float x, float y)
        {
            _Cache.Set(x, y);
            rect.anchoredPosition = _Cache;
        }

        public static void SetAnchoredPositionX(this RectTransform rect, float x)
        {
            // Rereads the current y so that only x changes.
            _Cache.Set(x, rect.anchoredPosition.y);
            rect.anchoredPosition = _Cache;
        }

        public static void SetAnchoredPositionY(this RectTransform rect, float y)
        {
            _Cache.Set(rect.anchoredPosition.x, y);
            rect.anchoredPosition = _Cache;
        }

        public static void AddAnchoredPosition(this RectTransform rect, float x, float y)
        {
            // Offsets are added to the current values, e.g. (10, 20) with x = 5 and y = -3 becomes
            // (15, 17).
            _Cache.Set(rect.anchoredPosition.x + x, rect.anchoredPosition.y + y);
            rect.anchoredPosition = _Cache;
        }

        public static void AddAnchoredPositionX(this RectTransform rect, float x)
        {
            _Cache.Set(rect.anchoredPosition.x + x, rect.anchoredPosition.y);
            rect.anchoredPosition = _Cache;
        }

        public static void AddAnchoredPositionY(this RectTransform rect, float y)
        {
            _Cache.Set(rect.anchoredPosition.x, rect.anchoredPosition.y + y);
            rect.anchoredPosition = _Cache;
        }


        /// <summary>
        /// Writes sizeDelta, which equals the visible size only when the anchors coincide; with
        /// stretched anchors it is the difference from the anchor rectangle.
        /// </summary>
        public static void SetSize(this RectTransform rect, float x, float y)
        {
            _Cache.Set(x, y);
            rect.sizeDelta = _Cache;
        }

        public static void SetSizeX(this RectTransform rect, float x)
        {
            _Cache.Set(x, rect.sizeDelta.y);
            rect.sizeDelta = _Cache;
        }

        public static void SetSizeY(this RectTransform rect, float y)
        {
            _Cache.Set(rect.sizeDelta.x, y);
            rect.sizeDelta = _Cache;
        }
    }
}
