/*
 * Keeps a nested pause count over Time.timeScale. Pause sets the scale to 0 only on the first
 * pause, and Resume sets it back to 1 only when the count returns to 0. For example, Pause, Pause,
 * Resume leaves the game stopped, and a second Resume restarts it. Both static calls do nothing
 * when no instance exists.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace UnityGame.Utility
{
    /// <summary>
    /// Hierarchy内に１つ配置. Time.timeScaleを便利に管理するクラス.
    /// </summary>
    ///-------------------------------------------------------------------------------
    public class TimeScaler : MonoBehaviour
    {
        //-------------------------------------------------------------------------------
        static TimeScaler _Instance = null;
        //-------------------------------------------------------------------------------
        int _Count = 0;
        //-------------------------------------------------------------------------------
        void Awake()
        {
            _Instance = this;
            // Clears the static reference when this object is destroyed, so later Pause and Resume
            // calls do nothing.
            this.OnDestroyAsObservable().Subscribe(_ => _Instance = null);
            // The count is 0 here, so this keeps it at 0 and sets the time scale to 1, undoing any
            // pause left before this instance existed.
            Resume();
        }
        //-------------------------------------------------------------------------------
        /// <summary>ゲームを止める</summary>
        ///-------------------------------------------------------------------------------
        public static void Pause()
        {
            if (_Instance == null) { return; }
            // The comparison uses the value before the increment, so only the 0-to-1 step stops
            // time.
            if (_Instance._Count++ == 0) { Time.timeScale = 0.0f; }
        }
        //-------------------------------------------------------------------------------
        /// <summary>ゲームを再開する</summary>
        ///-------------------------------------------------------------------------------
        public static void Resume()
        {
            if (_Instance == null) { return; }
            // Clamped at 0, so extra Resume calls can't leave a debt that later Pause calls would
            // have to repay.
            _Instance._Count = Mathf.Max(_Instance._Count - 1, 0);
            if (_Instance._Count == 0) { Time.timeScale = 1.0f; }
        }
    }
}
