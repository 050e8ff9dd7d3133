/*
 * Small helpers for anchors, alpha and local Y that change one part and keep the rest.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Core
{
    /// <summary>アンカー位置</summary>
    public enum AnchorPresets
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }

    public static class ComponentExtension
    {
        public static void SetAnchor(this RectTransform rect, AnchorPresets preset)
        {
            // Index i maps to column i % 3 and row i / 3, so x is 0, 0.5 or 1 and y is 1, 0.5 or
            // 0. MiddleRight (5) gives (1, 0.5) and BottomLeft (6) gives (0, 0), so the enum order
            // must keep this grid.
            var anchor = new Vector2((int)preset % 3 * 0.5f, 1f - (int)preset / 3 * 0.5f);
            rect.anchorMin = anchor;
            rect.anchorMax = anchor;
        }

        public static void SetColorA(this Graphic graphic, float a)
        {
            var color = graphic.color;
            color.a = a;
            graphic.color = color;
        }

        public static void SetLocalPositionY(this Transform transform, float y)
        {
            var pos = transform.localPosition;
            pos.y = y;
            transform.localPosition = pos;
        }
    }
}
