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
            var tmpFontSize = text.fontSize;
            var tmpText = text.text;
            var tmpText1 = "";
            var isUpdate = true;

            gameObject.LateUpdateAsObservable()
                .Where(_ => isUpdate || !(tmpText1.Equals(text.text)))
                .Subscribe(_ =>
                {
                    isUpdate = false;
                    tmpText1 = text.text;
                    var sizeDelta = rect.sizeDelta;
                    sizeDelta.x = text.preferredWidth;
                    sizeDelta.y = text.preferredHeight;
                    rect.sizeDelta = sizeDelta;
                });

            gameObject.UpdateAsObservable()
                .Where(_ => _IsLimitWidth == true)
                .Where(x => !(tmpText.Equals(text.text)))
                .Subscribe(_ =>
                {
                    isUpdate = true;
                    tmpText = text.text;
                    text.fontSize = tmpFontSize;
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
