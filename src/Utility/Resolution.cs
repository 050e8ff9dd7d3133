/*
 * Records the screen size at startup and fixes the frame rate at 30.
 */
namespace UnityGame.Utility
{
    using UnityEngine;

    public class Resolution : MonoBehaviour
    {
        /// <summary>
        /// Reference portrait resolution that ScreenUtility scales against.
        /// </summary>
        public const float ScreenW = 1080;
        public const float ScreenH = 1920;
        public static int DefaultWidth { get; set; } = Screen.width;
        public static int DefaultHeight { get; set; } = Screen.height;

        // NOTE: ANDROID  30fpsで設定しているため。。
        private const int FrameRate = 30;

        private void Awake()
        {
            DefaultWidth = Screen.width;
            DefaultHeight = Screen.height;
            
			// vSync is turned off because targetFrameRate is ignored while vSyncCount is non-zero.
			QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = FrameRate;
        }
    }
}
