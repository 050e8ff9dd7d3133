/*
 * Screen shown by the gacha menu when gold tickets are short; its purchase button closes this
 * screen and opens PurchasePresenter, ignoring clicks within 0.1 s of an accepted one.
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
    public class TicketErrorPresenter : UIBase
    {
        [SerializeField] private Button _BtnPurchase = null;

        void Start()
        {
            _BtnPurchase
            .OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.1f))
            .Subscribe(_ => {
                Close();
                UIManager.Instance.Show(typeof(PurchasePresenter).Name);
            });
        }
    }
}
