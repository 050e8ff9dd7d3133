/*
 * On vertically long screens, moves or shrinks this RectTransform by scaled header and footer
 * safe-area margins during Awake, then removes the component. Other screens are left untouched.
 */
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.Utility.Adjuster
{
    public class SafeAreaSetter : MonoBehaviour
    {
        /// <summary>
        /// When set, the rectangle shrinks to fit between both margins instead of being moved.
        /// </summary>
        [SerializeField] private bool _IsScaling;

        /// <summary>
        /// Recomputed on every access and returned as a whole number.
        /// </summary>
        private int SafeAreaMarginHeader { get { return ScreenUtility.ScalingWidth2((int)ScreenUtility.SafeAreaMarginHeader); } }
        private int SafeAreaMarginFooter { get { return ScreenUtility.ScalingWidth2((int)ScreenUtility.SafeAreaMarginFooter); } }

        protected virtual void Awake()
        {
            if (ScreenUtility.IsVerticallyLong())
            {
                if (_IsScaling)
                {
                    AdjustScaling(gameObject);
                }
                else
                {
                    AdjustPosition(gameObject);
                }
            }
            Destroy(this);
        }

        /// <summary>
        /// A positive local y counts as a header and moves down, a negative one counts as a footer
        /// and moves up, and exactly 0 stays unchanged.
        /// </summary>
        protected void AdjustPosition(GameObject go)
        {
            var rect = go.GetComponent<RectTransform>();

            // ヘッダー
            if (transform.localPosition.y > 0f)
            {
                rect.AddAnchoredPositionY(-SafeAreaMarginHeader);
            }
            // フッター
            else if (transform.localPosition.y < 0f)
            {
                rect.AddAnchoredPositionY(SafeAreaMarginFooter);
            }
        }

        protected void AdjustScaling(GameObject go)
        {
            var rect = go.GetComponent<RectTransform>();

            var size = rect.sizeDelta;
            // Example: with a header margin of 40, a footer margin of 20 and a height of 1000, the
            // height becomes 940 and the next line lowers the anchored y by 20.
            size.y -= SafeAreaMarginHeader + SafeAreaMarginFooter;

            rect.sizeDelta = size;
            rect.AddAnchoredPositionY(-(SafeAreaMarginHeader - SafeAreaMarginFooter));
        }
    }
}
