/*
 * A popup with a title and message whose texts depend on a ShowType passed in when the popup
 * opens. Each open reads the parameter and fills both texts from a pair of text keys.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using DG.Tweening;
using KoganeUnityLib;
using UnityGame.App.Scene;
using UnityGame.App.Manager;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.Utility;

namespace UnityGame.App.Presenter
{
    public class NotAcceptedPresenter : UIBase
    {
        /// <summary>
        /// Chooses which text pair the popup shows: NotAccepted1/2 for InTime, NotAccepted3/4 for
        /// TimeOver.
        /// </summary>
        public enum ShowType
        {
            InTime,
            TimeOver,
        }

        /// <summary>
        /// Inside this class the name PopupParam resolves to this nested type, so GetParam below
        /// expects a caller to pass this type.
        /// </summary>
        public class PopupParam
        {
            public ShowType ShowType
            {
                get; set;
            }
        }

        [SerializeField]
        private Text _TextTitle;
        [SerializeField]
        private Text _TextMessage;

        // Start is called before the first frame update
        private void Start()
        {
            PopupParam param = null;
            OnOpen().Subscribe(_ =>
            {
                param = _PopupParam.GetParam<PopupParam>();

                // A ShowType value outside the two cases leaves both texts as they were.
                switch (param.ShowType)
                {
                    case ShowType.InTime:
                        _TextTitle.text = TextData.Get("NotAccepted1");
                        _TextMessage.text = TextData.Get("NotAccepted2");
                        break;
                    case ShowType.TimeOver:
                        _TextTitle.text = TextData.Get("NotAccepted3");
                        _TextMessage.text = TextData.Get("NotAccepted4");
                        break;
                }
            });
        }
    }
}
