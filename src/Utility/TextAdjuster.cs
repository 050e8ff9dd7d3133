/*
 * Keeps a UI Text's RectTransform sized to the text's preferred size and, when width limiting is
 * on, shrinks the font until the text fits. The Update-stage subscription refits the font when the
 * content changes and raises isUpdate, so the LateUpdate-stage subscription resizes the rect in
 * that same frame. Locals captured by both lambdas are their only shared state.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;
using UnityGame.Core;

namespace UnityGame.Utility
{
    public class TextAdjuster : MonoBehaviour
    {
        [SerializeField] private bool _IsLimitWidth;
        [SerializeField] private float _LimitWidth;

        void Start()
        {
            var rect = gameObject.GetRectTransform();
            var text = gameObject.GetText();
            var defaultFontSize = text.fontSize;
            var fittedText = text.text;
            var sizedText = "";
            var isUpdate = true;

            // Runs on the first frame because isUpdate starts true, and again whenever the text
            // differs from what was last sized.
            gameObject.LateUpdateAsObservable()
                .Where(_ => isUpdate || !(sizedText.Equals(text.text)))
                .Subscribe(_ =>
                {
                    isUpdate = false;
                    sizedText = text.text;
                    var sizeDelta = rect.sizeDelta;
                    sizeDelta.x = text.preferredWidth;
                    sizeDelta.y = text.preferredHeight;
                    rect.sizeDelta = sizeDelta;
                });

            gameObject.UpdateAsObservable()
                .Where(_ => _IsLimitWidth == true)
                .Where(x => !(fittedText.Equals(text.text)))
                .Subscribe(_ =>
                {
                    isUpdate = true;
                    fittedText = text.text;
                    text.fontSize = defaultFontSize;
                    // Each pass checks the width at the current size, then steps down one: from a
                    // default of 20, if the text first fits at 17, the loop stops there.
                    for (var fontSize = text.fontSize - 1; fontSize >= 0; fontSize--)
                    {
                        if (text.preferredWidth < _LimitWidth)
                            break;
                        text.fontSize = fontSize;
                    }
                });
        }
    }
}
