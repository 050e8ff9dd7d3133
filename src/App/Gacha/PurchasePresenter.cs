/*
 * Purchase screen whose only added behavior is playing the decide sound effect through
 * PlaySeDecide whenever it opens and whenever it closes.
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
    public class PurchasePresenter : UIBase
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
