/*
 * Places a footer on the Y axis at a fixed offset, scaled by screen density and screen
 * proportions, once at Start.
 */
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.Utility.Adjuster
{
    /// <summary>
    /// フッター要素をYアンカーで調整する
    /// </summary>
    public class AnchorFooter : MonoBehaviour
    {
        [SerializeField]
        private float OffsetY = 250f;

        private void Start()
        {
            // On this screen type the layout position is kept unchanged.
            if (ScreenUtility.IsIphone4())
            {
                return;
            }

            var y = ScreenUtility.GetDensity() * OffsetY;
            var y_other = (Resolution.ScreenH / Resolution.DefaultHeight) * y;
            // Vertically long screens scale by the width ratio and add the scaled footer safe-area
            // margin; other screens scale by the height ratio.
            y = ScreenUtility.IsVerticallyLong() ? (Resolution.ScreenW / Resolution.DefaultWidth) * y : y_other;
            y = ScreenUtility.IsVerticallyLong() ? y + ScreenUtility.ScalingWidth((int)ScreenUtility.SafeAreaMarginFooter) : y;
            gameObject.GetRectTransform().SetAnchoredPositionY(y);
        }
    }
}
