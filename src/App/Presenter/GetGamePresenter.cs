/*
 * Campaign screen that opens a console form in a web view and closes once the form is completed.
 * It shows the platinum ticket count against the console exchange count delivered on the stream of
 * the Campaign-tagged object. The positive button opens the form directly. The negative button
 * first asks for confirmation through GetGameConfirmPresenter, where deciding opens the form and
 * cancelling closes this screen.
 */
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.App.Gacha;
using UnityGame.App.Manager;
using UnityGame.App.Network;
using UnityGame.Core.UI;
using UnityGame.Utility;

namespace UnityGame.App.Presenter
{
    public class GetGamePresenter : UIBase
    {
        [SerializeField] private Button _BtnPositive = null;
        [SerializeField] private Button _BtnNegative = null;
        [SerializeField] private Text _TextNum = null;

        void Start()
        {
            // Captured by the lambdas below; it reads 0 until the campaign stream delivers a
            // value, and the text only picks up a new value on the next open.
            int campaign_exchange_num = 0;
            OnOpen()
            .Subscribe(_ => {
                _TextNum.text = string.Format("{0}/{1}",
                    SaveManager.Instance.Gacha.TicketPlatinum, campaign_exchange_num);
            });
            var streamForm = new Subject<Unit>();
            streamForm
            .Subscribe(_ => {
                bool isSuccess = false; // サーベイ完了したか
                // The second callback checks the flag set by the first, so the screen closes only
                // when the form reported completion.
                Webview.ShowGameConsoleForm(() => {
                    isSuccess = true;
                }, () => {
                    if(isSuccess)
                    {
                        // Saves only when the flag actually changes.
                        if(SaveManager.Instance.Campaign.IsNotAccepted)
                        {
                            SaveManager.Instance.Campaign.IsNotAccepted = false;
                            SaveManager.Instance.Save();
                        }
                        Close();
                    }
                });
            });
            _BtnPositive
            .OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.1f))
            .Subscribe(_ => {
                streamForm.OnNext(Unit.Default);
                PlaySeDecide();
            });
            _BtnNegative
            .OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.1f))
            .Subscribe(_ => {
                var param = new PopupParam();
                param.SetDecide(() => {
                    streamForm.OnNext(Unit.Default);
                });
                param.SetCancel(Close);
                UIManager.Instance.Show(typeof(GetGameConfirmPresenter).Name, param);
                PlaySeDecide();
            });
            // A Campaign-tagged object with a Campaign component must exist when Start runs, or
            // this line throws.
            GameObject.FindWithTag("Campaign").GetComponent<Campaign>().OnStream()
            .Where(x => x != null && x.Campaign != null)
            .Subscribe(x => {
                campaign_exchange_num = x.Campaign.exchange_console.count;
            })
            .AddTo(this);
        }
    }
}
