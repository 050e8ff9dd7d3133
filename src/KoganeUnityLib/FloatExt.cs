/*
 * Float helpers for tolerant equality and for rejecting NaN or infinity.
 */
using UnityEngine;

namespace KoganeUnityLib {

	public static class FloatExt {

		/// <summary>
		/// 近似関数
		/// </summary>
		public static bool SafeEquals( this float self, float obj, float threshold=1E-3f ) {
			// The tolerance is inclusive: with the default 0.001, 1.0005 equals 1 but 1.002 does
			// not.
			return Mathf.Abs( self - obj ) <= threshold;
		}

		/// <summary>
		/// 検証関数
		/// </summary>
		public static bool IsValidated( this float self ) {
			return !float.IsInfinity( self ) && !float.IsNaN( self );
		}

		/// <summary>
		/// 値取得関数
		/// </summary>
		public static float GetValueOrDefault( this float self, float defaultValue=0f ) {
			// NaN and either infinity fall back to defaultValue.
			if( float.IsInfinity( self ) || float.IsNaN( self ) ) {
				return defaultValue;
			}
			return self;
		}
		
	}

}
