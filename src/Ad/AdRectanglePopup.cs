/*
 * Static access for a 300 by 250 popup ad built on AdBase, with its own _Instance slot apart from
 * the banner's. Show, Hide and Load return at once on devices that ScreenUtility.IsIphone4
 * reports.
 */
using UnityGame.Utility;
using UnityEngine;

namespace UnityGame.Ad
{
    public abstract class AdRectanglePopup : AdBase
    {
        protected const int Offset = 450;

        private static AdBase _Instance = null;

        protected override void SetInstance(AdBase instance)
        {
            _Instance = instance;
        }

        public static void Show()
        {
            if(ScreenUtility.IsIphone4()) return;
            _Instance?.ShowBase();
        }
        public static void Hide()
        {
            if(ScreenUtility.IsIphone4()) return;
            _Instance?.HideBase();
        }

        public static void Load()
        {
            if(ScreenUtility.IsIphone4()) return;
            _Instance?.LoadBase();
        }

        protected override void CreateTexture()
        {
            CreateTexture(300, 250, (h) =>
            {
                var offset = 0;
                if (ScreenUtility.IsVerticallyLong())
                {
                    // On tall screens the area is lifted by the width-scaled Offset plus the
                    // footer safe-area margin. Other screens use the height-scaled Offset alone.
                    offset = ScreenUtility.ScalingWidth(Offset) + (int)ScreenUtility.SafeAreaMarginFooter;
                }
                else
                {
                    offset = ScreenUtility.ScalingHeight(Offset);
                }

                return Screen.height - h - offset;
            });
        }
    }
}
