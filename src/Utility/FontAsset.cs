/*
 * An asset created from the editor menu that holds a reference to one Font.
 */
namespace UnityGame.Utility
{
    using UnityEngine;

    /// <summary>
    /// フォント参照
    /// </summary>
    [CreateAssetMenu(menuName = "世界一/Font")]
    public class FontAsset : ScriptableObject
    {
        public Font Data;
    }
}
