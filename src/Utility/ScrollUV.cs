/*
 * Scrolls the main texture of this object's mesh material every frame, at _Speed UV units per
 * second.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace UnityGame.Utility
{
    /// <summary>
    /// UVXYをスクロールするクラス
    /// </summary>
    public class ScrollUV : MonoBehaviour
    {
        [SerializeField] Vector2 _Speed = Vector2.zero;

        private const string MaterialName = "_MainTex";		
		
        void Start()
        {
            // Reading .material gives this renderer its own material instance, so other objects
            // sharing the material do not scroll.
            var mat = GetComponent<MeshRenderer>().material;
            this.UpdateAsObservable().Subscribe(_ =>
            {
                var offset = mat.GetTextureOffset(MaterialName);
                // Repeat keeps the offset in [0, 1): 0.95 plus 0.1 gives 0.05.
                offset.x = Mathf.Repeat(offset.x + (Time.deltaTime * _Speed.x), 1.0f);
                offset.y = Mathf.Repeat(offset.y + (Time.deltaTime * _Speed.y), 1.0f);
                mat.SetTextureOffset(MaterialName, offset);
            });			
        }
	}
}
