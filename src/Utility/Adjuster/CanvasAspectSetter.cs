/*
 * On vertically long screens, sets the CanvasScaler to match width only and then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Utility.Adjuster
{
    /// <summary>
    /// アスペクトが縦長の場合に幅を基準に変更する
    /// </summary>
    public class CanvasAspectSetter : MonoBehaviour
    {
        void Awake()
        {
            // 表示サイズが縦長の場合
            if (ScreenUtility.IsVerticallyLong())
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
            }
            // Destroys only this component, not the GameObject, so the setting is applied once.
            Destroy(this);
        }
    }
}
