/*
 * Scrolls a RawImage's UV rectangle every frame, sized so the texture tiles at one texel per rect
 * unit.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityGame.Core;

namespace UnityGame.Utility
{
    /// <summary>
    /// UVXYをスクロールするクラス
    /// </summary>
    public class ScrollUVCanvas : MonoBehaviour
    {
        [SerializeField] Vector2 _Speed = Vector2.zero;

        void Start()
        {
			var rt = gameObject.GetRectTransform();
            var rawImage = GetComponent<RawImage>();
			var uvRect = rawImage.uvRect;

			// A 1080-wide rect showing a 540-wide texture gets a uvRect width of 2, so the texture
			// repeats twice across.
			uvRect.width = rt.rect.width / rawImage.texture.width;
			uvRect.height = rt.rect.height / rawImage.texture.height;

            // uvRect is a struct copy captured by the closure; it is changed and assigned back to
            // the RawImage each frame.
            this.UpdateAsObservable().Subscribe(_ =>
            {
				uvRect.x = Mathf.Repeat(uvRect.x + Time.deltaTime * _Speed.x, 1.0f);
				uvRect.y = Mathf.Repeat(uvRect.y + Time.deltaTime * _Speed.y, 1.0f);
				rawImage.uvRect = uvRect;
            });			
        }
	}
}
