/*
 * Adds to the UIBase screen only a decide sound effect, played through PlaySeDecide each time the
 * screen opens and each time it closes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.Manager;
using UnityGame.App.Network.Api;
using UnityGame.Core.UI;
using UnityGame.Utility;

namespace UnityGame.App.Gacha
{
    /// <summary>
    /// 初回プレイのガチャチュートリアルの画面
    /// </summary>
    public class FirstVisitedPresenter : UIBase
    {
        void Start()
        {
            OnOpen()
            .Subscribe(_ => {
                PlaySeDecide();
            });
            OnClose()
            .Subscribe(_ => {
                PlaySeDecide();
            });
        }
    }
}
