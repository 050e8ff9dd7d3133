namespace UnityGame.Utility
{
    using UnityEngine;
    using UnityGame.Core;

    /// <summary>
    /// 画面ユーティリティ拡張クラス
    /// </summary>
    public static class ScreenUtility
	{
        public static float SafeAreaMarginHeader = 44f * ScreenUtility.GetDensity();

        public static float SafeAreaMarginFooter = 34 * ScreenUtility.GetDensity();
        /// <summary>
        /// 基準解像度Xを現在の解像度に対応できるように補正して返す
        /// </summary>
        /// <returns>The width.</returns>
        /// <param name="w">基準解像度X</param>
        public static int ScalingWidth(int w)
		{
			return (int)(Screen.width / Resolution.ScreenW * w);
		}
		
        /// <summary>
        /// 現在の解像度Xを基準解像度に対応できるように補正して返す
        /// </summary>
        /// <returns>The width.</returns>
        /// <param name="w">w.</param>
		public static int ScalingWidth2(int w)
		{
			return (int)(Resolution.ScreenW / Screen.width * w);
		}
		
		/// <summary>
		/// 基準解像度Yを現在の解像度に対応できるように補正して返す
		/// </summary>
		/// <returns>The height.</returns>
		/// <param name="h">基準解像度Y</param>
		public static int ScalingHeight(int h)
		{
			return (int)(Screen.height / Resolution.ScreenH * h);
		}
		
		/// <summary>
		/// ネイティブの解像度Xを返す
		/// </summary>
		/// <returns>ネイティブの解像度X</returns>
		public static int GetNativeWidth()
		{
			return (int)(Screen.width / GetDensity());
		}
		
		/// <summary>
		/// ネイティブの解像度Yを返す
		/// </summary>
		/// <returns>ネイティブの解像度Y</returns>
		public static int GetNativeHeight()
		{
			return (int)(Screen.height / GetDensity());
		}
		
		/// <summary>
		/// 現在の解像度のアスペクト比を基準に対応できるように補正して返す
		/// </summary>
		/// <returns></returns>
		public static float ScalingAspect()
		{
			float aspect = 9f / 16f;
			return (float)Screen.width / Screen.height / aspect;
		}
		
		/// <summary>
		/// 基準のアスペクト比を現在の解像度に対応できるように補正して返す
		/// </summary>
		/// <returns></returns>
		public static float ScalingAspect2()
		{
			float aspect = 9f / 16f;
			float aspect2 = (float)Screen.width / Screen.height;
			return aspect / aspect2;
		}
		
		private static float? _Density;
		/// <summary>
		/// densityを返す
		/// </summary>
		/// <returns>density</returns>
		public static float GetDensity()
		{
			if (_Density == null)
			{
				_Density = Plugins.GetDensity();
			}
			return _Density.Value;
		}

        private static float? _ScreenScale = null;
        /// <summary>
        /// 解像度スケールを取得
		/// スマホの解像度スケールはAPI(Build.VERSION)と合わせて決める
		/// NOTE: Androidはタブレットでもlow-ppiの1.0fになる場合有
        /// </summary>
        /// <returns>density</returns>
        public static float GetScreenScale()
		{
			if (_ScreenScale == null)
			{
				_ScreenScale = Plugins.GetScreenScale();
			}
			return _ScreenScale.Value;
		}
		
		/// <summary>
		/// iPhone5かどうかを取得
		/// </summary>
		/// <returns>The iphone5.</returns>
		public static bool IsIphone5()
		{
			return Screen.width == 640 && Screen.height == 1136;
		}
		
		/// <summary>
		/// iPhone4かどうかを取得
		/// </summary>
		/// <returns>The iphone4.</returns>
		public static bool IsIphone4()
		{
			return Screen.width == 640 && Screen.height == 960;
		}
		
		/// <summary>
		/// 縦長かどうかを取得
		/// </summary>
		/// <returns>The vertically long.</returns>
		public static bool IsVerticallyLong()
		{
			return (float)Screen.width / Screen.height <= 0.5f;
		}
	}
}
