/*
 * Scales the TextMesh on this object by a factor that multiplies its original character size.
 */
namespace UnityGame.Utility
{
    using UnityEngine;

    /// <summary>
    /// TextMeshの文字サイズを倍率で変える
    /// </summary>
    public class TextMeshScalable : MonoBehaviour
    {
        private float _CharacterSize = -1f;

        /// <summary>倍率 (元のcharacterSizeに掛ける)</summary>
        public float FontScale
        {
            set
            {
                var mesh = GetComponent<TextMesh>();
                // The size is captured only once, so from an original 0.5, scale 2 gives 1.0 and
                // then scale 3 gives 1.5.
                if (_CharacterSize < 0f) _CharacterSize = mesh.characterSize;
                mesh.characterSize = _CharacterSize * value;
            }
        }
    }
}
