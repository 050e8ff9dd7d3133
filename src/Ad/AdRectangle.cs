/*
 * Wraps a rectangle ad behind static calls: a subclass registers itself through SetInstance, and
 * Show, Hide and Load forward to that instance. Until an instance is set, all three calls do
 * nothing.
 */
using UnityGame.Utility;
using UnityEngine;

namespace UnityGame.Ad
{
    public abstract class AdRectangle : AdBase
    {
        /// <summary>
        /// One slot shared by every subclass, so the latest SetInstance call wins.
        /// </summary>
        private static AdBase _Instance = null;

        protected override void SetInstance(AdBase instance)
        {
            _Instance = instance;
        }

        public static void Show()
        {
            _Instance?.ShowBase();
        }
        public static void Hide()
        {
            _Instance?.HideBase();
        }

        public static void Load()
        {
            _Instance?.LoadBase();
        }

        protected override void CreateTexture()
        {
            // The ad texture is 300x250. For a screen height of 1920 and h of 250 the callback
            // returns 1670, or 1570 when a tall screen has a 100 footer margin.
            CreateTexture(300, 250, (h) =>
            {
                var offset = 0;
                if (ScreenUtility.IsVerticallyLong())
                {
                    offset = (int)ScreenUtility.SafeAreaMarginFooter;
                }

                return Screen.height - h - offset;
            });
        }
    }
}
